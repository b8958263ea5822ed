/*
 * Scans the client's C# sources for the phrase numbers it reads and checks that each has non-empty
 * text in language 1. Numbers come from literal indexes such as phrases[12] or phrases[12L], and
 * from indexes that cast an enum member to int or long. For those, EnumValue works out the
 * member's value from the enum declared in the same sources. ClientSource finds the client folder
 * by walking up from the test output folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using CydaBex.Struct.Translator;

namespace CydaBex.Tests
{
    public class PhrasesTests
    {
        // The client indexes Utils.phrases (loaded by Translator.getAllPhraseByLanguage) by number,
        // literally or through an enum member, and a missing number throws when the screen opens.
        [Fact]
        public void EveryPhraseNumberTheClientReadsExistsInTheDefaultLanguage()
        {
            string[] files = Directory.GetFiles(ClientSource(), "*.cs");
            // Whole-line comments are dropped, and a trailing // comment is cut only when no quote
            // follows it, so a // inside a string literal is kept.
            var lines = files.SelectMany(File.ReadAllLines)
                .Where(l => !l.TrimStart().StartsWith("//"))
                .Select(l => Regex.Replace(l, "//[^\"]*$", "")).ToList();
            string code = string.Join("\n", lines);

            var numbers = new SortedSet<long>();
            foreach (Match m in Regex.Matches(code, @"phrases\s*\[\s*(\d+)L?\s*\]"))
                numbers.Add(long.Parse(m.Groups[1].Value));
            // Matches casts such as (int)Ns.Kind.Name. The last two names give the enum and its
            // member.
            foreach (Match m in Regex.Matches(code, @"phrases\s*\[\s*\((?:int|long)\)\s*(?:\w+\.)*(\w+)\.(\w+)\s*\]"))
                numbers.Add(EnumValue(code, m.Groups[1].Value, m.Groups[2].Value));
            // Requires more than 100 numbers, so a wrong folder or a broken pattern cannot pass
            // with nothing to check.
            Assert.True(numbers.Count > 100, "phrase numbers found in the client: " + numbers.Count);

            // winMain sets Utils.lang = 1 (the default language of the seed) before Utils.getPhrases.
            Dictionary<long, string> phrases = new Translator().getAllPhraseByLanguage(1);
            // A number missing from the dictionary and one mapped to an empty text both count as
            // missing.
            var missing = numbers.Where(n => !phrases.ContainsKey(n) || phrases[n] == "").ToList();
            Assert.True(missing.Count == 0, "phrases missing: " + string.Join(", ", missing));
        }

        static long EnumValue(string code, string enumName, string member)
        {
            // Takes the text between the first braces after the enum name, so the body must
            // contain no nested braces.
            Match body = Regex.Match(code, @"enum\s+" + enumName + @"\b[^{]*\{([^}]*)\}");
            Assert.True(body.Success, "enum " + enumName + " not found in the client");
            // Starting at -1 makes the first member without an explicit value equal 0.
            long value = -1;
            foreach (string item in body.Groups[1].Value.Split(','))
            {
                // An item with an explicit "= number" sets the value, and each later item counts
                // on from it. In { A, B = 5, C }, A is 0, B is 5 and C is 6. Items of any other
                // shape are skipped without advancing the count.
                Match e = Regex.Match(item, @"^\s*(\w+)\s*(?:=\s*(\d+))?\s*$");
                if (!e.Success) continue;
                value = e.Groups[2].Success ? long.Parse(e.Groups[2].Value) : value + 1;
                if (e.Groups[1].Value == member) return value;
            }
            throw new Xunit.Sdk.XunitException(enumName + "." + member + " not found");
        }

        // 002_melnorel/src, looked up from the test's output folder upwards.
        internal static string ClientSource()
        {
            // Walks from the output folder through each parent up to the root, taking the first
            // folder that has the client source path.
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string src = Path.Combine(dir.FullName, "002_melnorel", "src");
                if (Directory.Exists(src)) return src;
            }
            throw new DirectoryNotFoundException("002_melnorel/src above " + AppContext.BaseDirectory);
        }
    }
}
