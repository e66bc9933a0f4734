/*
 * A Rule whose pattern string RegExRuleService compiles and matches within a paragraph.
 */
namespace ChromaCode.Models
{
    internal class RegExpRule : Rule
    {
        private string _RegExpString;
        public string RegExpString { get => _RegExpString; set => _RegExpString = value; }
    }
}
