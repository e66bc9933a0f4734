using System.Windows.Media;

namespace ChromaCode.Models
{
    /// <summary>
    /// The formatting every kind of rule shares; TypeOfRule tells the services which kind it is.
    /// </summary>
    internal class Rule
    {
        private bool _Active;
        private bool _Bold;
        private bool _Italic;
        private bool _Underline;
        private RuleType _TypeOfRule;
        private Brush _Color;

        public bool Active { get => _Active; set => _Active = value; }

        public bool Bold { get => _Bold; set => _Bold = value; }

        public bool Italic { get => _Italic; set => _Italic = value; }

        public bool Underline { get => _Underline; set => _Underline = value; }

        public RuleType TypeOfRule { get => _TypeOfRule; set => _TypeOfRule = value; }

        public Brush Color { get => _Color; set => _Color = value; }
    }
}
