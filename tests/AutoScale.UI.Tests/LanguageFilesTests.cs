using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace AutoScale.UI.Tests
{
    /// <summary>
    /// The language switch loads Resources/Resources.{culture}.xaml and the code then looks texts up by key
    /// (FindResource throws on a missing key). Each offered culture needs a file that parses and holds every
    /// key the code and XAML look up.
    /// </summary>
    public class LanguageFilesTests
    {
        static readonly string App = Path.Combine(Root(), "AutoScale");

        static string Root()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "AutoScale.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        static IEnumerable<string> Matches(string pattern, string ext)
        {
            return Directory.GetFiles(Path.Combine(App, "src"), "*." + ext, SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), pattern).Cast<Match>().Select(m => m.Groups[1].Value));
        }

        /// <summary>Every key given as a literal to a lookup in the code or XAML.</summary>
        static HashSet<string> KeysLookedUp()
        {
            var keys = new HashSet<string>();
            keys.UnionWith(Matches(@"FindResource\(\s*""([^""]+)""\s*\)", "cs"));
            keys.UnionWith(Matches(@"SetResourceReference\([^,]+,\s*""([^""]+)""\s*\)", "cs"));
            keys.UnionWith(Matches(@"ResourceKeyManager\.(\w+)", "cs"));
            keys.UnionWith(Matches(@"\{DynamicResource\s+([^}\s]+)\s*\}", "xaml"));
            return keys;
        }

        static IEnumerable<string> CulturesOffered()
        {
            return Matches(@"OnChangeLanguage\(""([a-z]{2}-[A-Z]{2})""\)", "cs")
                .Concat(Matches(@"Tag=""([a-z]{2}-[A-Z]{2})""", "xaml")).Distinct();
        }

        [Fact]
        public void EveryOfferedLanguageFileParsesAndHoldsEveryKeyTheCodeLooksUp()
        {
            HashSet<string> keys = KeysLookedUp();
            Assert.Contains("A0030", keys);          // the licence message
            Assert.Contains("AH024", keys);          // the alarm ranges
            Assert.Contains("mBaseInfo", keys);      // the menu
            Assert.Contains("W0510", keys);          // SetResourceReference

            var cultures = CulturesOffered().ToList();
            Assert.Equal(8, cultures.Count);
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            foreach (string culture in cultures)
            {
                string file = Path.Combine(App, "Resources", "Resources." + culture + ".xaml");
                Assert.True(File.Exists(file), culture + " has no language file");
                var texts = XDocument.Load(file).Root.Elements()
                    .ToDictionary(e => (string)e.Attribute(x + "Key"), e => e.Value);
                var missing = keys.Where(k => !texts.ContainsKey(k) || string.IsNullOrWhiteSpace(texts[k])).OrderBy(k => k).ToList();
                Assert.True(missing.Count == 0, culture + " lacks " + string.Join(", ", missing));
            }
        }
    }
}
