/*
 * Records a HighlightElement for each regular-expression match in one paragraph, scanning left to
 * right so that at each point the earliest-starting match wins and recorded matches never overlap.
 * The constructor keeps only the RegExpHighlighter rules and runs the scan at once, leaving the
 * results in HighlightElements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using ChromaCode.Models;
using ChromaCode.Extensions;
using System.Text.RegularExpressions;

namespace ChromaCode.Services
{
    internal class RegExRuleService : RuleBaseService<RegExpRule>
    {
        public RegExRuleService(List<Rule> rules, Paragraph startParagraph)
        {
            if (rules != null)
            {
                StartParagraph = startParagraph;
                Rules = rules.Where(x => x.TypeOfRule == RuleType.RegExpHighlighter).Select(y => (RegExpRule)y).ToList();
                if ((Rules != null && Rules.Count > 0) && StartParagraph != null)
                {
                    DoHighlighting();
                }
            }
        }
        private void DoHighlighting()
        {
            TextRange currentRange = new TextRange(StartParagraph.ContentStart, StartParagraph.ContentEnd);
            currentRange.ClearAllProperties();
            int startPos = 0;
            while (FindNextMatch(currentRange, ref startPos))
            {
            }
        }

        /// <summary>
        /// Tries every rule from startPos and keeps the earliest match, with the earlier-listed
        /// rule winning ties, then advances startPos past it; returns false once no rule matches.
        /// For "int x = 42;" with rules [a-z]+ and \d+, the steps record int at 0, x at 4 and 42 at
        /// 8, then stop with startPos 10.
        /// </summary>
        private bool FindNextMatch(TextRange range, ref int startPos)
        {
            bool foundRule = false;
            if (startPos < range.Text.Length)
            {
                // Only its length is used, as the starting bound for maxIndex, so any match found
                // qualifies.
                string textToSearch = range.Text.Substring(startPos);

                RegExpRule earliestRule = null;
                int maxIndex = textToSearch.Length;
                int foundLength = 0;
                Match match;

                // Each pattern is parsed anew on every call; one that Regex cannot parse throws
                // ArgumentException out of the constructor.
                foreach (RegExpRule rule in Rules)
                {
                    // Matching the whole text from startPos keeps anchors like ^ and lookbehinds
                    // relative to the paragraph start.
                    match = new Regex(rule.RegExpString).Match(range.Text, startPos);
                    if (match.Success)
                    {
                        if (match.Index - startPos < maxIndex)
                        {
                            maxIndex = match.Index - startPos;
                            earliestRule = rule;
                            foundLength = match.Length;
                        }
                    }
                }
                if (earliestRule != null)
                {
                    TextPointer start = range.Start.GetInsertationPointAtOffset(startPos + maxIndex);
                    TextPointer end = range.Start.GetInsertationPointAtOffset(startPos + maxIndex + foundLength);
                    HighlightElement highlight = new HighlightElement(start, end, earliestRule);
                    HighlightElements.Add(highlight);
                    // A zero-length match still moves on one character, so the loop ends.
                    startPos = startPos + maxIndex + Math.Max(foundLength, 1);
                    foundRule = true;
                }
            }
            return foundRule;
        }

    }
}
