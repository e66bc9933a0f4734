using System;
using System.Windows;

namespace ChromaCodeExample
{
    /// <summary>
    /// Does the host program's part: loads the rules, sets some text, turns colouring on and shows
    /// the control in a window.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            var editor = new ChromaCode.ChromaCode();
            editor.LoadRules("rules.xml");
            editor.DocumentText = string.Join(Environment.NewLine,
                "/* Counts up to a limit,",
                "   two at a time. */",
                "int Count(int limit)",
                "{",
                "    int total = 0; // starts at zero",
                "    while (total < limit) total = total + 2;",
                "    print(\"done\");",
                "    return total;",
                "}");
            editor.EnableHighlighting = true;

            new Application().Run(new Window { Title = "ChromaCode example", Content = editor });
        }
    }
}
