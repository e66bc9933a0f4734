/*
 * Checks how word and character rules are looked up from lists, and that loading rules from a file
 * that isn't there raises FileNotFoundException.
 */
using System.Collections.Generic;
using System.IO;
using ChromaCode.Extensions;
using ChromaCode.Models;
using ChromaCode.Services;
using Xunit;

namespace ChromaCode.Tests
{
    public class RuleLookupTests
    {
        [Fact]
        public void WordLookupIgnoresCaseAndTheFirstListingRuleWins()
        {
            var keywords = new WordRule { Words = new List<string> { "if", "else" } };
            var types = new WordRule { Words = new List<string> { "int", "IF" } };
            var rules = new List<WordRule> { keywords, types };

            // "If" is listed by both rules, as "if" and "IF", so the match must come from the
            // earlier keywords rule.
            Assert.Same(keywords, rules.FindWordRule("If"));
            Assert.Same(types, rules.FindWordRule("INT"));
            // A word that no rule lists gives null.
            Assert.Null(rules.FindWordRule("for"));
        }

        [Fact]
        public void CharacterLookupIsCaseSensitive()
        {
            var upper = new CharacterRule { Characters = new List<char> { 'X' } };
            var rules = new List<CharacterRule> { upper };

            Assert.Same(upper, rules.FindCharacterRule('X'));
            // Lower-case x differs from the listed 'X', so no rule matches.
            Assert.Null(rules.FindCharacterRule('x'));
        }

        [Fact]
        public void LoadingAMissingRuleFileThrows()
        {
            var service = new DocumentService();

            Assert.Throws<FileNotFoundException>(() => service.LoadRules(Path.Combine(Path.GetTempPath(), "no-such-rules.xml")));
        }
    }
}
