/*
 * Finds spans opened by one string and closed by another, which may run across paragraph
 * boundaries, and records each one as a HighlightElement without formatting it. The work starts in
 * the constructor: DoHighlighting walks forward from the start paragraph, alternating OpenRule,
 * which finds the earliest start delimiter, with CloseRule, which finds its end. A paragraph's Tag
 * holds the GroupRule still open at its end, or null, and this is the state carried between
 * paragraphs and between passes. Where a pass changes that state, the following paragraph is
 * scanned again, and in paragraph-only mode its char, word and pattern highlights are rebuilt as
 * well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using ChromaCode.Models;
using ChromaCode.Extensions;

namespace ChromaCode.Services
{
    internal class GroupRuleService : RuleBaseService <GroupRule>
    {
        /// <summary>
        /// The unfiltered rule list, kept for the char, word and pattern services run on following
        /// paragraphs.
        /// </summary>
        private List<Rule> m_AllRules;

        /// <summary>
        /// Nothing is recorded when rules is null, holds no group rules, or the start paragraph is
        /// null; otherwise HighlightElements is complete when the constructor returns. The cast
        /// assumes every GroupHighlighter rule is a GroupRule.
        /// </summary>
        public GroupRuleService(List<Rule> rules, Paragraph startParagraph, bool highlightWholeDoc)
        {
            if (rules != null)
            {
                StartParagraph = startParagraph;
                HighlightWholeDoc = highlightWholeDoc;
                m_AllRules = rules;
                Rules = rules.Where(x => x.TypeOfRule == RuleType.GroupHighlighter).Select(y => (GroupRule)y).ToList();
                if ((Rules != null && Rules.Count > 0) && StartParagraph != null)
                {
                    DoHighlighting();
                }
            }
        }
        /// <summary>
        /// Starts at the start paragraph, continuing any rule that the previous paragraph's Tag
        /// left open. It loops until no rule is open and the current paragraph's old state needs no
        /// follow-up, or until there is no next paragraph.
        /// </summary>
        private void DoHighlighting()
        {
            Paragraph paragraphToHighlight = StartParagraph;
            int startPos = 0;
            // True when this paragraph ended inside an open block on the last pass; if it no
            // longer does, the next paragraph was colored as a continuation and has to be redone.
            bool previousParagraphRuleOpen = paragraphToHighlight.Tag != null;

            TextRange paragraphRange = new TextRange(paragraphToHighlight.ContentStart, paragraphToHighlight.ContentEnd);
            // This pass only records elements and applies none, so everything it records survives
            // this clear.
            paragraphRange.ClearAllProperties();

            GroupRule ruleOpened = GetPreviousParagraphOpenRule(paragraphToHighlight);
            // A continued block may close at position 0, whereas a block opened here searches for
            // its end one character past its start.
            bool ruleContinued = ruleOpened != null;

            while(true) // Exits by returning
            {
                if (ruleOpened == null)
                {
                    paragraphToHighlight.Tag = null;
                    ruleOpened = OpenRule(ref startPos, paragraphRange);
                    if (ruleOpened == null)
                    {
                        if (previousParagraphRuleOpen && !HighlightWholeDoc)
                        {
                            paragraphToHighlight = GetNextParagraph(paragraphToHighlight);
                            if (paragraphToHighlight != null)
                            {
                                RefreshParagraphHighlighting(paragraphToHighlight);
                                paragraphRange = new TextRange(paragraphToHighlight.ContentStart, paragraphToHighlight.ContentEnd);
                                paragraphRange.ClearAllProperties();
                                startPos = 0;
                                previousParagraphRuleOpen = paragraphToHighlight.Tag != null;
                                paragraphToHighlight.Tag = null;
                                ruleOpened = OpenRule(ref startPos, paragraphRange);
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                if (ruleOpened != null)
                {
                    bool ruleClosed;
                    //Find close from startpos
                    startPos = CloseRule(ruleOpened, paragraphRange, startPos, ruleContinued, out ruleClosed);
                    if (!ruleClosed)
                    {
                        // Have reached end of paragraph without close. So mark para as open
                        paragraphToHighlight.Tag = ruleOpened;
                        // go to next paragraph
                        // set startpos = 0
                        paragraphToHighlight = GetNextParagraph(paragraphToHighlight);
                        if (paragraphToHighlight != null)
                        {
                            if (!HighlightWholeDoc)
                            {
                                RefreshParagraphHighlighting(paragraphToHighlight);
                            }
                            paragraphRange = new TextRange(paragraphToHighlight.ContentStart, paragraphToHighlight.ContentEnd);
                            paragraphRange.ClearAllProperties();
                            startPos = 0;
                            // Makes CloseRule search the new paragraph from position 0 itself,
                            // since its first characters already belong to the block.
                            ruleContinued = true;
                            previousParagraphRuleOpen = paragraphToHighlight.Tag != null;

                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        // The block closed in this paragraph, so the state is cleared and the next
                        // OpenRule searches from the returned index, just past the end delimiter.
                        paragraphToHighlight.Tag = null;
                        ruleOpened = null;
                        ruleContinued = false;
                    }
                }
            }
        }

        /// <summary>
        /// Records a highlight from startPos to just past EndString, or to the paragraph end when
        /// none is found, and returns the index after the close or -1. A block continued from the
        /// previous paragraph may close at startPos itself.
        /// </summary>
        private int CloseRule(GroupRule ruleToClose, TextRange range, int startPos, bool ruleContinued, out bool ruleClosed)
        {
            int closePos = -1;
            ruleClosed = false;
            if (range != null)
            {
                string textToSearch = range.Text;
                // Guards against an empty paragraph or a start at its end: for a continued block
                // in an empty paragraph, nothing is recorded, closePos stays -1, and the block
                // carries on to the next paragraph.
                if (startPos <= textToSearch.Length-1)
                {
                    // Such a rule colors from its start to the end of the line and always counts
                    // as closed.
                    if (string.IsNullOrEmpty(ruleToClose.EndString))
                    {
                        closePos = textToSearch.Length;
                    }
                    else
                    {
                        // Where the block opened here, the search starts one past startPos so a
                        // delimiter that both opens and closes, such as a quote, does not close on
                        // its own opening char.
                        closePos = textToSearch.IndexOf(ruleToClose.EndString, ruleContinued ? startPos : startPos + 1);
                    }
                    if (closePos >= 0)
                    {
                        // Example with quotes on x = "ab" + y: the opener is at 4, the search
                        // starts at 5 and finds 7, so closePos becomes 8 and the span 4..8 covers
                        // the whole literal.
                        closePos += ruleToClose.EndString.Length;
                    }
                    TextPointer start = range.Start.GetInsertationPointAtOffset(startPos);
                    TextPointer end = closePos >= 0 ? range.Start.GetInsertationPointAtOffset(closePos) : range.End;
                    HighlightElement highlight = new HighlightElement(start, end, ruleToClose);
                    HighlightElements.Add(highlight);
                    ruleClosed = closePos >= 0;
                }
            }
            return closePos;
        }


        private GroupRule OpenRule(ref int startPos, TextRange range)
        {
            GroupRule foundRule = null;
            string textToHighlight = range.Text;
            int openStartPos = startPos;
            int maxStart = textToHighlight.Length;

            foreach (GroupRule groupRule in Rules)
            {
                openStartPos = textToHighlight.IndexOf(groupRule.StartString,startPos);
                if (openStartPos >=0 && openStartPos < maxStart)
                {
                    foundRule = groupRule;
                    maxStart = openStartPos;
                }
            }
            if (foundRule != null)
            {
                startPos = maxStart;
            }
            return foundRule;
        }
        /// <summary>
        /// Reads the open-block state from the Tag of the preceding paragraph; returns null at the
        /// document start or when that Tag holds anything other than a GroupRule.
        /// </summary>
        private GroupRule GetPreviousParagraphOpenRule(Paragraph currentParagraph)
        {
            Paragraph paragraph = GetPreviousParagraph(currentParagraph);
            GroupRule rule = null;
            if (paragraph != null && paragraph.Tag is GroupRule)
            {
                rule = (GroupRule)paragraph.Tag;
            }
            return rule;
        }
        /// <summary>
        /// Takes the first insertion position after the paragraph's content end and returns the
        /// paragraph containing it, or null at the end of the document or when that position lies
        /// in no paragraph.
        /// </summary>
        private Paragraph GetNextParagraph(Paragraph currentParagraph)
        {
            TextPointer next = currentParagraph.ContentEnd.GetNextInsertionPosition(LogicalDirection.Forward);
            Paragraph paragraph = null;
            if (next != null)
            {
                paragraph = next.Paragraph;
            }
            return paragraph;
        }
        /// <summary>
        /// Mirrors GetNextParagraph, stepping backward from the content start instead.
        /// </summary>
        private Paragraph GetPreviousParagraph(Paragraph currentParagraph)
        {
            TextPointer previous = currentParagraph.ContentStart.GetNextInsertionPosition(LogicalDirection.Backward);
            Paragraph paragraph = null;
            if (previous != null)
            {
                paragraph = previous.Paragraph;
            }
            return paragraph;
        }

        /// <summary>
        /// Re-applies char, word and pattern rules to a following paragraph whose block state this
        /// pass changes; a whole document pass handles each paragraph itself.
        /// </summary>
        private void RefreshParagraphHighlighting(Paragraph paragraphToHighlight)
        {
            // Each service does its scan in its constructor, so only its recorded elements are
            // collected here.
            CharRuleService charRuleService = new CharRuleService(m_AllRules, paragraphToHighlight);
            HighlightElements.AddRange(charRuleService.HighlightElements);

            WordRuleService wordRuleService = new WordRuleService(m_AllRules, paragraphToHighlight);
            HighlightElements.AddRange(wordRuleService.HighlightElements);

            RegExRuleService regExService = new RegExRuleService(m_AllRules, paragraphToHighlight);
            HighlightElements.AddRange(regExService.HighlightElements);


        }

    }
}
