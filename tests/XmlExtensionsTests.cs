/*
 * Checks the XElement helpers that read rule settings: boolean and string attributes with
 * defaults, whitespace-separated word and character lists, and a child element's text.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ChromaCode.Extensions;
using Xunit;

namespace ChromaCode.Tests
{
    public class XmlExtensionsTests
    {
        [Theory]
        [InlineData("T", false, true)]
        [InlineData("FALSE", true, false)]
        [InlineData("yes", true, true)]
        public void BoolAttributeReadsItsWordsAndKeepsTheDefaultForOtherText(string value, bool defaultValue, bool expected)
        {
            var rule = new XElement("rule", new XAttribute("bold", value));

            Assert.Equal(expected, rule.GetAttributeBoolValue("bold", defaultValue));
        }

        [Fact]
        public void MissingAttributeGivesTheDefault()
        {
            var rule = XElement.Parse("<rule startString=\"//\" />");

            Assert.Equal("//", rule.GetAttributeStringValue("startString", string.Empty));
            // An absent attribute returns the given default, here an empty string for endString
            // and true for active.
            Assert.Equal(string.Empty, rule.GetAttributeStringValue("endString", string.Empty));
            Assert.True(rule.GetAttributeBoolValue("active", true));
        }

        [Fact]
        public void WordListSplitsOnSpacesAndLineBreaks()
        {
            var rule = XElement.Parse("<rule><words>if  else\n      for\r\n      while</words></rule>");

            // The double space and the indentation after each line break must yield no empty
            // entries.
            Assert.Equal(new List<string> { "if", "else", "for", "while" }, rule.GetElementValueStringList("words"));
        }

        [Fact]
        public void CharacterListKeepsOnlySingleCharacters()
        {
            var rule = XElement.Parse("<rule><characters>+ - == ;\n      {</characters></rule>");

            // "==" has two characters, so it is left out while the single characters around it
            // stay.
            Assert.Equal(new List<char> { '+', '-', ';', '{' }, rule.GetElementValueCharacterList("characters"));
        }

        [Fact]
        public void RegExpIsReadFromADirectChildAndIsEmptyWithoutOne()
        {
            var rule = XElement.Parse("<rule color=\"red\"><regExp>[0-9]+</regExp></rule>");

            Assert.Equal("[0-9]+", rule.GetChildElementStringValue("regExp"));
            // An element with no regExp child gives an empty string, not null.
            Assert.Equal(string.Empty, new XElement("rule").GetChildElementStringValue("regExp"));
        }
    }
}
