/*
 * Lists the kinds of rule a Rule's TypeOfRule can name.
 */
namespace ChromaCode.Models
{
    internal enum RuleType
    {
        WordHighlighter,
        CharacterHighlighter,
        GroupHighlighter,
        RegExpHighlighter
    }
}
