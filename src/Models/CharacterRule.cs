/*
 * A Rule subtype that carries only a list of characters, exposed through a plain read-write
 * property.
 */
using System.Collections.Generic;

namespace ChromaCode.Models
{
    internal class CharacterRule : Rule
    {
        private List<char> _Characters;

        public List<char> Characters
        {
            get
            {
                return _Characters;
            }
            set
            {
                _Characters = value;
            }
        }
    }
}
