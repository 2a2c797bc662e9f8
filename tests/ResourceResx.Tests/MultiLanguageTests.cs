/*
 * Tests string lookup through MultiLanguage.GetString(set, key). Known keys return their English
 * text, and the same key can differ between sets. A key list file and the typed resource classes
 * are checked for missing texts. An empty key throws, and an unknown key returns null.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Resource.Resx;
using Xunit;

namespace ResourceResx.Tests
{
    public class MultiLanguageTests
    {
        [Fact]
        public void GetStringReturnsTheTextOfTheKeyInItsSet()
        {
            Assert.Equal("Warning", MultiLanguage.GetString("Common", "WARNING"));
            Assert.Equal("Error", MultiLanguage.GetString("Common", "ERROR"));
            // The key ERROR gives "Error" in Common but "error" in IOConn, so the result depends
            // on the set as well as the key.
            Assert.Equal("error", MultiLanguage.GetString("IOConn", "ERROR"));
            Assert.Equal("No free D device range of this size is left to reserve.",
                string.Format(MultiLanguage.GetString("Main", "CannotSetReservedDeviceRange"), "D"));
        }

        [Fact]
        public void EveryKeyTheCallersAskForHasAText()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "resx-keys.txt");
            // Each non-empty line not starting with # is split on a space into set and key.
            var pairs = File.ReadAllLines(path).Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split(' ')).ToList();
            var missing = pairs.Where(p => string.IsNullOrEmpty(MultiLanguage.GetString(p[0], p[1]))).Select(p => p[0] + " " + p[1]);

            // The typed classes read their own sets; each property name is a key.
            var typed = new[] { typeof(Main), typeof(NWForm), typeof(UpDownForm) }
                .SelectMany(t => t.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string))
                    .Where(p => string.IsNullOrEmpty((string)p.GetValue(null))).Select(p => t.Name + "." + p.Name));

            // The exact count makes the test fail if lines are added to or lost from the key list
            // without the number being updated.
            Assert.Equal(481, pairs.Count);
            // Both checks are joined, so one failure lists every absent text as either "set key"
            // or "Class.Property".
            Assert.Empty(missing.Concat(typed));
        }

        [Fact]
        public void AnEmptyKeyThrowsArgumentNullException()
        {
            Assert.Throws<ArgumentNullException>(() => MultiLanguage.GetString("Common", ""));
        }

        [Fact]
        public void AKeyMissingFromASetGivesNull()
        {
            Assert.Null(MultiLanguage.GetString("Common", "NO_SUCH_KEY"));
        }
    }
}
