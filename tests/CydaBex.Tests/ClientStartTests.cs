using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace CydaBex.Tests
{
    /// <summary>The client's start, read in its build output (WPF does not run here).</summary>
    public class ClientStartTests
    {
        [Fact]
        public void StartupUriNamesTheLogInViewTheBuildCompiles_AndTheOutputFolderHoldsItsFiles()
        {
            string project = Path.GetFullPath(Path.Combine(PhrasesTests.ClientSource(), ".."));
            string obj = Path.Combine(project, "obj", "Debug", "net48");
            Match m = Regex.Match(File.ReadAllText(Path.Combine(obj, "src", "App.g.cs")),
                @"StartupUri = new System\.Uri\(""([^""]+)"", System\.UriKind\.Relative\)");
            Assert.True(m.Success, "App.g.cs sets no StartupUri");

            // WPF resolves the start address against the application root and loads the compiled view.
            string view = new Uri(new Uri("http://root/"), m.Groups[1].Value).AbsolutePath.TrimStart('/').ToLowerInvariant();
            string baml = Regex.Replace(view, @"\.xaml$", ".baml");
            var resources = new List<string>();
            using (var reader = new ResourceReader(Path.Combine(obj, "melnorel.g.resources")))
            {
                var e = reader.GetEnumerator();
                while (e.MoveNext()) resources.Add((string)e.Key);
            }
            Assert.Equal("src/winlogin.baml", baml);
            Assert.Contains(baml, resources);

            // The README starts the client in its output folder: config.xml there, version.txt one up.
            string bin = Path.Combine(project, "bin", "Debug", "net48");
            Assert.True(File.Exists(Path.Combine(bin, "config.xml")));
            Assert.True(File.Exists(Path.Combine(bin, "..", "version.txt")));
        }

        // UtilsMisc.createPaneContent makes a screen for each pane name; a name that no ribbon
        // handler or screen passes to createContentPane is a screen nothing opens.
        [Fact]
        public void EveryPaneTheClientCanMakeIsOpenedSomewhere()
        {
            string src = PhrasesTests.ClientSource();
            string code = string.Join("\n", Directory.GetFiles(src, "*.cs").Select(File.ReadAllText));
            var panes = Regex.Matches(File.ReadAllText(Path.Combine(src, "UtilsMisc.cs")), @"case ""(cp\w+)"": return new").Select(c => c.Groups[1].Value).ToList();
            Assert.Contains("cpAnPayDue", panes);
            Assert.DoesNotContain(panes, p => !code.Contains("createContentPane(\"" + p + "\""));
        }
    }
}
