/*
 * Records a HighlightElement for each whole run of letters in one paragraph that FindWordRule
 * matches to a WordRule. The constructor keeps only the WordHighlighter rules and runs the scan at
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using ChromaCode.Models;
using ChromaCode.Extensions;

namespace ChromaCode.Services
{
    internal class WordRuleService : RuleBaseService<WordRule>
    {

        public WordRuleService(List<Rule> rules, Paragraph startParagraph)
        {
            if (rules != null)
            {
                StartParagraph = startParagraph;
                Rules = rules.Where(x => x.TypeOfRule == RuleType.WordHighlighter).Select(y => (WordRule)y).ToList();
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

            string textToHighlight = currentRange.Text;

            int colorStart = -1;
            int maxEnd = textToHighlight.Length - 1;

            StringBuilder sb = new StringBuilder();

            currentRange.ClearAllProperties();

            // Grows sb with consecutive letters and records a span only when the buffer matches
            // and the next character is not a letter. For "int x", the buffer is int at 2 and a
            // space follows, so 0..3 is recorded; in "interval", the same buffer at 2 is skipped
            // because v follows. Digits and underscores end a run, so in "my_int" the run int at
            // 3..6 is checked on its own.
            for (int currentPos = 0; currentPos <= maxEnd; currentPos++)
            {
                if (char.IsLetter(textToHighlight[currentPos]))
                {
                    sb.Append(textToHighlight[currentPos]);
                    if (colorStart < 0)
                    {
                        colorStart = currentPos;
                    }
                }
                else
                {
                    // A non-letter resets the run, so the lookup below is then given an empty
                    // string.
                    sb.Clear();
                    colorStart = -1;
                }
                WordRule wr = Rules.FindWordRule(sb.ToString());
                if (wr != null)
                {
                    if ((currentPos + 1 > maxEnd) || (!char.IsLetter(textToHighlight[currentPos + 1])))
                    {
                        HighlightElement highlight = new HighlightElement(currentRange.Start.GetInsertationPointAtOffset(colorStart), currentRange.Start.GetInsertationPointAtOffset(currentPos + 1), wr);
                        HighlightElements.Add(highlight);
                        sb.Clear();
                        colorStart = -1;
                    }
                }
            }
        }


    }
}
