/*
 * Loads highlighting rules of four kinds from an XML file into one list and highlights a paragraph
 * with them. HighlightRange runs the character, word, regular-expression and group services over
 * the paragraph with that list, gathers their HighlightElements, and applies them only after all
 * four have finished. Rules must be loaded, through LoadRules or the string constructor, before
 * highlighting has anything to match.
 */
using ChromaCode.Extensions;
using ChromaCode.Models;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Documents;
using System.Xml.Linq;

namespace ChromaCode.Services {
    internal class DocumentService {

        /// <summary>
        /// Holds every kind of rule, each tagged with its RuleType; CharRuleService and
        /// FindGroupRule select their kind by that tag.
        /// </summary>
        List<Rule> m_Rules;

        public DocumentService() {
            m_Rules = new List<Rule>();
        }

        public DocumentService(string ruleXml)
            : this() {
                // When the path does not exist, LoadRules throws FileNotFoundException, so
                // construction fails instead of yielding a service with no rules.
                LoadRules(ruleXml);
        }

        public void LoadRules(string ruleXml) {
            // The argument is a file path, not XML text; a missing file throws before any
            // clearing, so the existing rules survive a bad path.
            if (File.Exists(ruleXml)) {
                var xDoc = XDocument.Load(ruleXml);
                // Clearing only after the document has loaded means a load failure also leaves the
                // old rules in place; the loaders then append in a fixed order, word rules first.
                m_Rules.Clear();

                LoadWordRules(xDoc);
                LoadCharacterRules(xDoc);
                LoadGroupRules(xDoc);
                LoadRegExprRules(xDoc);
            } else {
                throw new FileNotFoundException(string.Format("Cannot find or load \"{0}\"", ruleXml));
            }
        }

        public void HighlightRange(Paragraph paragraphToHighlight,bool highlightWholeDoc) {
            List<HighlightElement> allElements = new List<HighlightElement>();

            // CharRuleService does its scan in its constructor and, when character rules exist,
            // clears the paragraph's formatting before any element here is applied.
            CharRuleService charRuleService = new CharRuleService(m_Rules, paragraphToHighlight);
            allElements.AddRange(charRuleService.HighlightElements);
            
            WordRuleService wordRuleService = new WordRuleService(m_Rules, paragraphToHighlight);
            allElements.AddRange(wordRuleService.HighlightElements);

            RegExRuleService regExRuleService = new RegExRuleService(m_Rules, paragraphToHighlight);
            allElements.AddRange(regExRuleService.HighlightElements);

            // highlightWholeDoc is passed only to the group service.
            GroupRuleService groupRuleService = new GroupRuleService(m_Rules, paragraphToHighlight, highlightWholeDoc);
            allElements.AddRange(groupRuleService.HighlightElements);

            // Elements are applied in collection order: character, then word, then regular
            // expression, then group.
            foreach (var element in allElements) {
                element.ApplyRule();
            }
        }

        private void LoadWordRules(XDocument xDoc) {
            // Descendants matches wordRules elements at any depth, and every rule element beneath
            // them is read; with none present the query yields no rules.
            var rulesElement = xDoc.Descendants("wordRules");
            if (rulesElement != null) {
                var rules = (from rule in rulesElement.Descendants("rule")
                             select
                                 new WordRule() {
                                     // The boolean attributes accept true, t, 1, false, f or 0 in
                                     // any case, and other values keep the default; an unparsable
                                     // color becomes black, and words are split on spaces and line
                                     // breaks.
                                     Active = rule.GetAttributeBoolValue("active", true),
                                     Bold = rule.GetAttributeBoolValue("bold", false),
                                     Italic = rule.GetAttributeBoolValue("italic", false),
                                     Underline = rule.GetAttributeBoolValue("underline", false),
                                     TypeOfRule = RuleType.WordHighlighter,
                                     Color = rule.GetAttributeBrushValue("color", System.Windows.Media.Brushes.Black),
                                     Words = rule.GetElementValueStringList("words")
                                 }).ToList();
                m_Rules.AddRange(rules);
            }
        }

        private void LoadCharacterRules(XDocument xDoc) {
            var rulesElement = xDoc.Descendants("characterRules");
            if (rulesElement != null) {
                var rules = (from rule in rulesElement.Descendants("rule")
                             select
                                 new CharacterRule() {
                                     // Characters are read as space-separated tokens, and tokens
                                     // longer than one character are dropped.
                                     Active = rule.GetAttributeBoolValue("active", true),
                                     Bold = rule.GetAttributeBoolValue("bold", false),
                                     Italic = rule.GetAttributeBoolValue("italic", false),
                                     Underline = rule.GetAttributeBoolValue("underline", false),
                                     TypeOfRule = RuleType.CharacterHighlighter,
                                     Color = rule.GetAttributeBrushValue("color", System.Windows.Media.Brushes.Black),
                                     Characters = rule.GetElementValueCharacterList("characters")
                                 }).ToList();
                m_Rules.AddRange(rules);
            }
        }

        private void LoadGroupRules(XDocument xDoc) {
            var rulesElement = xDoc.Descendants("groupRules");
            if (rulesElement != null) {
                var rules = (from rule in rulesElement.Descendants("rule")
                             select
                                 new GroupRule() {
                                     // A missing endString leaves EndString empty, which
                                     // FindSingleLineGroupRule treats as a single-line group.
                                     Active = rule.GetAttributeBoolValue("active", true),
                                     Bold = rule.GetAttributeBoolValue("bold", false),
                                     Italic = rule.GetAttributeBoolValue("italic", false),
                                     Underline = rule.GetAttributeBoolValue("underline", false),
                                     TypeOfRule = RuleType.GroupHighlighter,
                                     Color = rule.GetAttributeBrushValue("color", System.Windows.Media.Brushes.Black),
                                     StartString = rule.GetAttributeStringValue("startString", string.Empty),
                                     EndString = rule.GetAttributeStringValue("endString", string.Empty)
                                 }).ToList();
                m_Rules.AddRange(rules);
            }
        }

        private void LoadRegExprRules(XDocument xDoc) {
            var rulesElement = xDoc.Descendants("regExpRules");
            if (rulesElement != null) {
                var rules = (from rule in rulesElement.Descendants("rule")
                             select
                                 new RegExpRule() {
                                     // The pattern is the text of a direct regExp child element,
                                     // empty when that child is absent.
                                     Active = rule.GetAttributeBoolValue("active", true),
                                     Bold = rule.GetAttributeBoolValue("bold", false),
                                     Italic = rule.GetAttributeBoolValue("italic", false),
                                     Underline = rule.GetAttributeBoolValue("underline", false),
                                     TypeOfRule = RuleType.RegExpHighlighter,
                                     Color = rule.GetAttributeBrushValue("color", System.Windows.Media.Brushes.Black),
                                     RegExpString = rule.GetChildElementStringValue("regExp")
                                 }).ToList();
                m_Rules.AddRange(rules);
            }
        }
    }
}
