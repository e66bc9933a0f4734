/*
 * Holds the state shared by the rule services: the filtered rules of one kind, the paragraph to
 * start from, the whole-document flag and the HighlightElements each service fills. Derived
 * constructors set these and run their scan, and callers read only HighlightElements.
 */
using System.Collections.Generic;
using ChromaCode.Models;
using ChromaCode.Extensions;
using System.Windows.Documents;
namespace ChromaCode.Services
{
    internal class RuleBaseService<TRule>
        where TRule : new()
    {
        private List<HighlightElement> _HighlightElements;
        private List<TRule> _Rules;
        private Paragraph _StartParagraph;
        private bool _HighlightWholeDoc;

        public RuleBaseService()
        {
            HighlightElements = new List<HighlightElement>();
        }

        public List<HighlightElement> HighlightElements { get => _HighlightElements; set => _HighlightElements = value; }

        protected List<TRule> Rules { get => _Rules; set => _Rules = value; }

        protected Paragraph StartParagraph { get => _StartParagraph; set => _StartParagraph = value; }

        protected bool HighlightWholeDoc { get => _HighlightWholeDoc; set => _HighlightWholeDoc = value; }
    }
}
