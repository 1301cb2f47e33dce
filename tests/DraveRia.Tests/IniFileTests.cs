/*
 * Tests the INI helpers against real files: GetIniFile reads a section and key and falls back to
 * the caller's default, while SetInifile collects changes through SetStrValue and writes them with
 * UpdateFile. Each test works in its own temporary folder, made by the constructor and removed by
 * Dispose. The cases pin down reading back, defaults, empty values, number parsing,
 * case-insensitive names, trimming, comment lines, and where written keys and sections land.
 */
using System;
using System.IO;
using TalviVel;
using Xunit;

namespace DraveRia.Tests
{
    public class IniFileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh folder; the "N"
        /// format gives the Guid as hex digits without hyphens.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "DraveRiaTests-" + Guid.NewGuid().ToString("N"));

        public IniFileTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            // The recursive flag also removes the ini files written inside; without it the delete
            // throws on a folder that is not empty.
            Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// Every call writes the same test.ini, replacing what an earlier call in the same test
        /// wrote.
        /// </summary>
        private string WriteIni(params string[] lines)
        {
            string path = Path.Combine(m_Folder, "test.ini");
            File.WriteAllLines(path, lines);
            return path;
        }

        // GmailSetting's saved account names: written on login, read back at the next start.
        [Fact]
        public void SavedAccountNames_AreReadBackAtTheNextStart()
        {
            string path = Path.Combine(m_Folder, "setting.ini");
            // Nothing has written the file yet, so the missing file gives back the default.
            Assert.Equal(String.Empty, new GetIniFile(path).GetStrValue("Gmail", "Account", String.Empty));

            SetInifile mysetini = new SetInifile(path);
            mysetini.SetStrValue("Gmail", "Account", "a@example.com,b@example.com");
            // The read that follows depends on UpdateFile having written the value to disk.
            mysetini.UpdateFile();

            GetIniFile myIni = new GetIniFile(path);
            Assert.Equal("a@example.com,b@example.com", myIni.GetStrValue("Gmail", "Account", String.Empty));
            myIni.Dispose();
        }

        // FunctionSwitch reads the shipped Functions.ini: the menus it gates are switched on.
        [Fact]
        public void ShippedFunctionsIni_SwitchesOnTheMenus()
        {
            // Reads the Functions.ini that sits beside the test binaries, not one in the temporary
            // folder.
            GetIniFile ui_functions = new GetIniFile(Path.Combine(AppContext.BaseDirectory, "Functions.ini"));
            Assert.Equal(1, ui_functions.GetIntValue("Functions", "Resolution", 0));
            Assert.Equal(1, ui_functions.GetIntValue("Functions", "WebPage", 0));
            Assert.Equal(1, ui_functions.GetIntValue("Functions", "ExtendMode", 0));
            Assert.Equal(1, ui_functions.GetIntValue("Functions", "ZoomIn", 0));
            // Defaults of 1 here mean a missing key fails the test instead of matching the
            // expected 0.
            Assert.Equal(0, ui_functions.GetIntValue("Functions", "DefaultWebPage", 1));
            Assert.Equal(0, ui_functions.GetIntValue("Functions", "AutoAdj", 1));
            Assert.NotEqual("", ui_functions.GetStrValue("InternalVersion", "Version", ""));
        }

        [Fact]
        public void MissingFileSectionOrKey_GivesTheDefault()
        {
            GetIniFile missingFile = new GetIniFile(Path.Combine(m_Folder, "none.ini"));
            Assert.Equal("default", missingFile.GetStrValue("Company", "Title", "default"));
            Assert.Equal(30, missingFile.GetIntValue("Company", "Height", 30));

            GetIniFile ini = new GetIniFile(WriteIni("[Company]", "Title=Name", "[Other]", "Height=12"));
            Assert.Equal("default", ini.GetStrValue("Missing", "Title", "default"));
            // Height sits under [Other], so a lookup in [Company] does not find it and returns 30.
            Assert.Equal(30, ini.GetIntValue("Company", "Height", 30));
        }

        [Fact]
        public void EmptyValue_GivesEmptyString()
        {
            GetIniFile ini = new GetIniFile(WriteIni("[Language]", "Status="));
            // A key that is present but empty gives "", not the default.
            Assert.Equal("", ini.GetStrValue("Language", "Status", "Server Status"));
        }

        [Fact]
        public void ValueThatIsNotAWholeNumber_Throws()
        {
            GetIniFile ini = new GetIniFile(WriteIni("[Mute]", "Height=1.5", "Width=wide"));
            // Both "1.5" and "wide" throw FormatException instead of falling back to the default.
            Assert.Throws<FormatException>(() => ini.GetIntValue("Mute", "Height", 100));
            Assert.Throws<FormatException>(() => ini.GetIntValue("Mute", "Width", 50));
        }

        [Fact]
        public void NamesMatchAnyCase_ValuesAreTrimmed_CommentsAreSkipped()
        {
            GetIniFile ini = new GetIniFile(WriteIni(
                "; [Company] layout",
                "[company]",
                ";Title=Commented",
                "  TITLE =  Product Name  ",
                " Height = 42 "));
            // The leading comment and ";Title=Commented" are skipped, "[company]" and "TITLE"
            // match in any case, and the spaces around both the name and the value are trimmed.
            Assert.Equal("Product Name", ini.GetStrValue("Company", "Title", "default"));
            Assert.Equal(42, ini.GetIntValue("COMPANY", "height", 30));
        }

        [Fact]
        public void SetStrValue_ReplacesOrAddsKeysAndSections_KeepingEveryOtherLine()
        {
            string path = WriteIni(
                "; saved accounts",
                "[Gmail]",
                "account=old",
                "Other=kept",
                "",
                "[Next]",
                "Key=value");

            SetInifile mysetini = new SetInifile(path);
            // "account=old" matches in any case and is rewritten with the key spelled as given, so
            // it becomes "Account=new".
            mysetini.SetStrValue("GMAIL", "Account", "new");
            // The new key goes after the section's last key, before the blank line that ends the
            // section.
            mysetini.SetStrValue("Gmail", "Added", "1");
            // A section that does not exist is added at the end of the file, followed by its key.
            mysetini.SetStrValue("Fresh", "Key", "2");
            mysetini.UpdateFile();

            // Every untouched line, including the comment and the blank line, keeps its place and
            // order.
            Assert.Equal(new[]
            {
                "; saved accounts",
                "[Gmail]",
                "Account=new",
                "Other=kept",
                "Added=1",
                "",
                "[Next]",
                "Key=value",
                "[Fresh]",
                "Key=2"
            }, File.ReadAllLines(path));
        }
    }
}
