// Test helper: the text of a report definition's Header text box, as the report prints it from the
// given parameters. It evaluates the expressions the bill reports use: "literals", &, vbCrLf,
// Parameters!name.Value and IIf(a = b, then, else).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace CydaBex.Tests
{
    static class Rdlc
    {
        public static string Header(string file, IDictionary<string, object> parameters)
        {
            // Finds the one Textbox named Header and its one Value element. Single throws if
            // either is missing or repeated.
            string expr = XDocument.Load(file).Descendants().Single(e => e.Name.LocalName == "Textbox" && (string)e.Attribute("Name") == "Header")
                .Descendants().Single(e => e.Name.LocalName == "Value").Value;
            int pos = 0;
            // The value must be an expression starting with "=", not plain text.
            Assert.True(Skip(expr, ref pos, "="));
            string text = Concat(expr, ref pos, parameters);
            // The whole expression must be consumed. Any syntax the parser does not handle leaves
            // text behind and fails here.
            Assert.Equal(expr.Length, pos);
            return text;
        }

        static string Concat(string s, ref int pos, IDictionary<string, object> p)
        {
            // Terms joined by & are evaluated in order and concatenated left to right.
            string text = Term(s, ref pos, p);
            while (Skip(s, ref pos, "&")) text += Term(s, ref pos, p);
            return text;
        }

        static string Term(string s, ref int pos, IDictionary<string, object> p)
        {
            if (Skip(s, ref pos, "\""))
            {
                // A literal runs from after the opening quote to the next quote, and pos moves
                // past the closing one.
                int end = s.IndexOf('"', pos);
                string literal = s.Substring(pos, end - pos);
                pos = end + 1;
                return literal;
            }
            if (Skip(s, ref pos, "vbCrLf")) return "\r\n";
            if (Skip(s, ref pos, "IIf("))
            {
                // Reads IIf as four concatenations separated by "=", ",", "," and ")". It compares
                // the first two texts ordinally and returns the third or fourth; all four are
                // evaluated.
                string[] args = new string[4];
                for (int i = 0; i < 4; i++)
                {
                    args[i] = Concat(s, ref pos, p);
                    Assert.True(Skip(s, ref pos, i == 0 ? "=" : i < 3 ? "," : ")"), s.Substring(pos));
                }
                return args[0] == args[1] ? args[2] : args[3];
            }
            // \G anchors the match at pos, so the parameter reference must start exactly there.
            Match m = new Regex(@"\GParameters!(\w+)\.Value").Match(s, pos);
            Assert.True(m.Success, s.Substring(pos));
            pos += m.Length;
            // The parameter must be in the dictionary. Its value becomes text through
            // Convert.ToString.
            return Convert.ToString(p[m.Groups[1].Value]);
        }

        /// <summary>
        /// Skips spaces only, then consumes token if it appears at pos. When it does not, pos stays
        /// after the skipped spaces and the result is false.
        /// </summary>
        static bool Skip(string s, ref int pos, string token)
        {
            while (pos < s.Length && s[pos] == ' ') pos++;
            if (string.CompareOrdinal(s, pos, token, 0, token.Length) != 0) return false;
            pos += token.Length;
            return true;
        }
    }
}
