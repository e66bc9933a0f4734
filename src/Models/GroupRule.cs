/*
 * A Rule holding the start and end strings of a delimited span, which GroupRuleService searches
 * for and may carry across paragraphs.
 */
namespace ChromaCode.Models
{
    internal class GroupRule : Rule
    {
        private string _StartString;
        private string _EndString;

        public string StartString
        {
            get
            {
                return _StartString;
            }
            set
            {
                _StartString = value;
            }
        }


        /// <summary>
        /// When empty, the span closes at the end of the paragraph being searched.
        /// </summary>
        public string EndString
        {
            get
            {
                return _EndString;
            }
            set
            {
                _EndString = value;
            }
        }
    }
}
