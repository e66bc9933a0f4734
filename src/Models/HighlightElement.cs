/*
 * Pairs a span of the document, given as two TextPointers, with the Rule whose formatting belongs
 * there, so the rule services can collect spans first and apply them afterwards. ApplyRule sets
 * the weight, style, underline and foreground of the span from the rule.
 */
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;

namespace ChromaCode.Models
{
    internal class HighlightElement
    {
        private TextPointer _Start;
        private TextPointer _End;
        private Rule _RuleToApply;

        public HighlightElement()
        {
        }
        public HighlightElement(TextPointer start, TextPointer end, Rule ruleToApply)
        {
            Start = start;
            End = end;
            RuleToApply = ruleToApply;
        }

        public TextPointer Start { get => _Start; set => _Start = value; }

        public TextPointer End { get => _End; set => _End = value; }

        public Rule RuleToApply { get => _RuleToApply; set => _RuleToApply = value; }

        /// <summary>
        /// Does nothing unless both ends and the rule are set. Each flag writes an explicit value
        /// either way, such as FontWeights.Normal when Bold is false, so formatting left by an
        /// earlier rule on the same text is overwritten rather than kept.
        /// </summary>
        public void ApplyRule()
        {
            if (Start != null && End != null && RuleToApply != null)
            {
                TextRange range = new TextRange(Start, End);

                if (RuleToApply.Bold)
                {
                    range.ApplyPropertyValue(TextElement.FontWeightProperty, FontWeights.Bold);
                }
                else
                {
                    range.ApplyPropertyValue(TextElement.FontWeightProperty, FontWeights.Normal);
                }
                if (RuleToApply.Italic)
                {
                    range.ApplyPropertyValue(TextElement.FontStyleProperty, FontStyles.Italic);
                }
                else
                {
                    range.ApplyPropertyValue(TextElement.FontStyleProperty, FontStyles.Normal);
                }
                if (RuleToApply.Underline)
                {
                    range.ApplyPropertyValue(Inline.TextDecorationsProperty, TextDecorations.Underline);
                }
                else
                {
                    range.ApplyPropertyValue(Inline.TextDecorationsProperty, null);
                }
                range.ApplyPropertyValue(TextElement.ForegroundProperty, RuleToApply.Color);
            }
        }

    }
}
