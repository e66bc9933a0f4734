/*
 * A Rule holding a list of words, looked up through FindWordRule during the letter-run scan.
 */
namespace ChromaCode.Models
{
    internal class WordRule : Rule
    {
        private System.Collections.Generic.List<string> _Words;

        public System.Collections.Generic.List<string> Words { get => _Words; set => _Words = value; }
    }
}
