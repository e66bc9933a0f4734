/*
 * Finds runs of symbol characters in one paragraph and records each run as a HighlightElement in
 * HighlightElements without applying it. After clearing the paragraph's formatting, it repeatedly
 * finds a character that some character rule lists, then extends the run while the following
 * characters belong to that same rule.
 */
using ChromaCode.Extensions;
using ChromaCode.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace ChromaCode.Services {
    internal class CharRuleService : RuleBaseService<CharacterRule> {

        public CharRuleService(List<Rule> rules, Paragraph startParagraph) {
            StartParagraph = startParagraph;
            Rules = rules.Where(x => x.TypeOfRule == RuleType.CharacterHighlighter).Select(y => (CharacterRule)y).ToList();

            // With no character rules or no paragraph, nothing is scanned and the paragraph's
            // formatting is not cleared.
            if (Rules != null && Rules.Count > 0 && StartParagraph != null) {
                DoHighlighting();
            }
        }

        private void DoHighlighting() {
            var paraRange = new TextRange(StartParagraph.ContentStart, StartParagraph.ContentEnd);

            paraRange.ClearAllProperties();
            CharacterRule startRule = null;
            int openPos = 0;

            // Each pass opens one run and closes it; the loop ends when no opener remains or a run
            // reaches the end of the text.
            do {
                startRule = OpenRule(paraRange, ref openPos);
                if (startRule != null) {
                    if (!CloseRule(paraRange, ref openPos,startRule)) {
                        break;
                    }
                } else {
                    break;
                }
            } while (true);
        }

        /// <summary>
        /// Letters and digits are never looked up as openers; startPos moves to the first matching
        /// character and stays unchanged when none is found.
        /// </summary>
        private CharacterRule OpenRule(TextRange range, ref int startPos) {
            CharacterRule rule = null;
            string text = range.Text;
            for (int i = startPos; i < text.Length; i++) {
                if (!char.IsLetterOrDigit(text[i])) {
                    rule = Rules.FindCharacterRule(text[i]);
                    if (rule != null) {
                        startPos = i;
                        break;
                    }
                }
            }

            return rule;
        }

        private bool CloseRule(TextRange range, ref int startPos, CharacterRule ruleToClose) {
            bool ruleClosed = false;
            string text = range.Text;
            int endPos = -1;


            // Example: in "a == b" with a rule listing '=', the run opens at 2, index 3 is '=' so
            // it continues, and index 4 is a space not in the rule, so endPos is 4 and the run
            // covers "==".
            for (int i = (startPos + 1); i < text.Length; i++) {
                if (char.IsLetter(text[i])) {
                    endPos = i;
                    ruleClosed = true;
                    break;
                } else {
                    if (!ruleToClose.Characters.Contains(text[i])) {
                        endPos = i;
                        ruleClosed = true;
                        break;
                    }
                }
            }


            TextPointer start = range.Start.GetInsertationPointAtOffset(startPos);
            // An endPos of -1 means the run reached the end of the text, so the highlight
            // stretches to range.End and the caller's loop stops.
            TextPointer end = (endPos == -1) ? range.End : range.Start.GetInsertationPointAtOffset(endPos);

            var highlighter = new HighlightElement(start, end, ruleToClose);
             
            HighlightElements.Add(highlighter);

            startPos = (endPos == -1) ? -1 : endPos;
            

            return ruleClosed ;
        }
    }

}
