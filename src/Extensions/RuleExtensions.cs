/*
 * Lookup helpers that return the first rule in a list matching a word, a character, or a pair of
 * group start and end strings. Each returns null when nothing matches, and the word and group
 * comparisons ignore case.
 */
using ChromaCode.Models;
using System.Collections.Generic;
using System.Linq;

namespace ChromaCode.Extensions {

    internal static class RuleExtensions {
        public static WordRule FindWordRule(this List<WordRule> rules, string word) {
            WordRule rule = null;
            if (rules != null && rules.Count > 0) {
                // Comparing with OrdinalIgnoreCase makes "If" and "if" hit the same rule, and when
                // several rules list a word the earliest rule in the list wins.
                rule = rules.FirstOrDefault(x => x.Words.FindIndex(y => y.Equals(word,System.StringComparison.OrdinalIgnoreCase)) != -1);
            }
            return rule;
        }

        public static CharacterRule FindCharacterRule(this List<CharacterRule> rules, char character) {
            CharacterRule rule = null;
            if (rules != null && rules.Count > 0) {
                rule = rules.Where(x => x.Characters.Contains(character)).FirstOrDefault();
            }
            return rule;
        }

        public static GroupRule FindGroupRule(this List<Rule> rules, string groupStart, string groupEnd) {
            GroupRule rule = null;
            var groupRules = rules.Where(x => x.TypeOfRule == RuleType.GroupHighlighter).Select(y => (GroupRule)y).ToList();

            if (groupRules != null && groupRules.Count > 0) {
                rule = groupRules.Where(x => x.StartString.Equals(groupStart, System.StringComparison.OrdinalIgnoreCase)
                                             && x.EndString.Equals(groupEnd, System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            }

            return rule;
        }

        public static GroupRule FindSingleLineGroupRule(this List<Rule> rules, string groupStart) {
            // A group rule loaded without an endString keeps an empty EndString, so looking up
            // string.Empty finds it.
            return FindGroupRule(rules, groupStart, string.Empty);
        }
    }
}
