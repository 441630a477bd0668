/*
 * Exercises CommonLib end to end against the engine list, the registry and standard error. Most
 * tests build a fresh CommonLib through Lib, which loads the saved status, initializes engines and
 * styles, and asserts that both succeed. Engines swaps in a temporary engine list that the
 * XLATEHELPER_ENGINES variable points at. StdErr captures console output, where launched applets,
 * dialogs and speech report what they open. The constructor and Dispose both clear the registry
 * keys, the variable and the temporary file, so each test starts with no saved state.
 */
using System;
using System.IO;
using CommonLibrary;
using Microsoft.Win32;
using Xunit;

// The registry, the engine list variable and standard error are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommonLibrary.Tests
{
    /// <summary>
    /// Drives CommonLib as an add-in does, with the stand-ins that it creates itself. The default
    /// engine list (stubs/engines.txt) holds English to Japanese (Standard, Formal), Japanese to
    /// English and English to Korean.
    /// </summary>
    public class CommonLibTests : IDisposable
    {
        /// <summary>
        /// Per-user key under which saved status and config land; ConfigIsKeptUnderTheStatusKey
        /// reads a value back from a Config subkey below it.
        /// </summary>
        private const string StatusKey = @"Software\DalleTia_Corp";
        /// <summary>
        /// Per-user native messaging host key; SetChromeNativeMessage writes its default value
        /// here.
        /// </summary>
        private const string Chrome = @"Software\Google\Chrome\NativeMessagingHosts\jp.co.dalletia.trans.koryaisp";
        /// <summary>
        /// Machine key read for installed product info and InstallFolder; tests create subkeys
        /// below it to turn failing lookups into successful ones.
        /// </summary>
        private const string Product = @"SOFTWARE\DalleTia_Corp";
        /// <summary>
        /// Path of the temporary engine list, null until Engines first runs; later Engines calls in
        /// the same test overwrite the same file.
        /// </summary>
        private string fEngineList;

        public CommonLibTests()
        {
            // Clearing first removes leftovers from a run that ended before its own Dispose.
            Dispose();
        }

        public void Dispose()
        {
            // Passing false makes deleting an absent key a no-op instead of an exception.
            Registry.CurrentUser.DeleteSubKeyTree(StatusKey, false);
            Registry.CurrentUser.DeleteSubKeyTree(Chrome, false);
            Registry.LocalMachine.DeleteSubKeyTree(Product, false);
            // Setting null removes the variable, so engine lists fall back to engines.txt beside
            // the program.
            Environment.SetEnvironmentVariable("XLATEHELPER_ENGINES", null);
            // Null when the test never called Engines, so there is no file to delete.
            if (fEngineList != null)
                File.Delete(fEngineList);
        }

        private void Engines(params string[] pairs)
        {
            fEngineList = fEngineList ?? Path.GetTempFileName();
            // Each pair becomes a full line with one Standard style, Arial on both sides and a
            // one-entry glossary, e.g. "English to Korean | Standard | Arial | Arial | hello=hi";
            // with no pairs the file is written empty and zero engines load.
            File.WriteAllLines(fEngineList, Array.ConvertAll(pairs, p => p + " | Standard | Arial | Arial | hello=hi"));
            // XlateHelper and FilterLanguagePair read the list in their field initializers, so
            // only objects created after this point see it; tests therefore build a new CommonLib
            // through Lib after calling Engines.
            Environment.SetEnvironmentVariable("XLATEHELPER_ENGINES", fEngineList);
        }

        /// <summary>
        /// isExJonly is passed straight to InitializeEngines.
        /// </summary>
        private static CommonLib Lib(bool isExJonly = false)
        {
            var lib = new CommonLib();
            lib.LoadEngineStatus("Test");
            Assert.True(lib.InitializeEngines(isExJonly));
            Assert.True(lib.InitializeStyles());
            return lib;
        }

        private static string[] Status(CommonLib lib)
        {
            // Order is pair, source, target, style, matching the expected arrays in the tests.
            return new[] { lib.CurrentEnginePair, lib.CurrentEngineSource, lib.CurrentEngineTarget, lib.CurrentEngineStyle };
        }

        /// <summary>
        /// Restoring the old writer in finally keeps a failing assert from leaving later tests
        /// writing into the dropped StringWriter; the action must also return true.
        /// </summary>
        private static string StdErr(Func<bool> action)
        {
            var error = new StringWriter();
            TextWriter old = Console.Error;
            Console.SetError(error);
            try
            {
                Assert.True(action());
            }
            finally
            {
                Console.SetError(old);
            }
            return error.ToString();
        }

        [Fact]
        public void ConnectsToTheHelpers()
        {
            Assert.True(new CommonLib().IsTranslationOK());
        }

        [Fact]
        public void EngineStatusFallsBackAndIsReadBack()
        {
            var lib = new CommonLib();
            lib.LoadEngineStatus("Test");
            // With nothing saved, status falls back to English to Japanese with an empty style,
            // even before engines are initialized.
            Assert.Equal(new[] { "English to Japanese", "English", "Japanese", "" }, Status(lib));
            Assert.True(lib.InitializeEngines(false));
            // Index 1 in the default list is Japanese to English.
            lib.SetEnginePairIndex(1);
            lib.CurrentEngineStyle = "Standard";
            lib.SaveEngineStatus("Test");

            // A second instance proves the values come back from the registry rather than from
            // memory.
            var later = new CommonLib();
            later.LoadEngineStatus("Test");
            Assert.Equal(new[] { "Japanese to English", "Japanese", "English", "Standard" }, Status(later));
        }

        [Fact]
        public void EngineListsHoldUINamesBesideInternalNames()
        {
            var lib = Lib();
            Assert.Equal(3, lib.EnginePairCount);
            // UI names use each language's native culture name, so Japanese shows as 日本語 and
            // Korean as 한국어, while English stays English.
            Assert.Equal(new[] { "English > 日本語", "日本語 > English", "English > 한국어" },
                new[] { lib.GetEnginePairName(0), lib.GetEnginePairName(1), lib.GetEnginePairName(2) });
            Assert.Equal(3, lib.EngineSourceCount);
            Assert.Equal("한국어", lib.GetEngineTargetName(2));
        }

        [Fact]
        public void MoreThanTwoPairsFallBackToTheFirstAvailableCombination()
        {
            // Status is set directly to a pair with no engine; with three pairs installed the
            // expected fallback is the first pair and its two languages.
            var lib = new CommonLib();
            lib.CurrentEnginePair = "French to German";
            lib.CurrentEngineSource = "French";
            lib.CurrentEngineTarget = "German";
            Assert.True(lib.InitializeEngines(false));
            Assert.Equal(new[] { "English to Japanese", "English", "Japanese" },
                new[] { lib.CurrentEnginePair, lib.CurrentEngineSource, lib.CurrentEngineTarget });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TwoPairsFallBackToTheFirstAvailablePair(bool isExJonly)
        {
            // Neither listed pair is English to Japanese; for both isExJonly values the first
            // listed pair is expected.
            Engines("Japanese to English", "English to Korean");
            var lib = Lib(isExJonly);
            Assert.Equal(2, lib.EnginePairCount);
            Assert.Equal(new[] { "Japanese to English", "Japanese", "English" },
                new[] { lib.CurrentEnginePair, lib.CurrentEngineSource, lib.CurrentEngineTarget });
        }

        [Fact]
        public void OnePairIsTaken_NoPairLeavesNothing()
        {
            Engines("English to Korean");
            var lib = Lib();
            Assert.Equal(new[] { "English to Korean", "English", "Korean" },
                new[] { lib.CurrentEnginePair, lib.CurrentEngineSource, lib.CurrentEngineTarget });
            Assert.Equal("English > 한국어", lib.GetEnginePairName(0));

            // No arguments write an empty list, so the new lib has no pairs, an empty pair name
            // and no styles.
            Engines();
            lib = Lib();
            Assert.Equal(0, lib.EnginePairCount);
            Assert.Equal("", lib.CurrentEnginePair);
            Assert.Equal(0, lib.EngineStyleCount);
        }

        [Fact]
        public void StylesFollowThePairAndKeepTheSavedStyle()
        {
            var lib = Lib();
            // English to Japanese in the default list has Standard and Formal; with no saved style
            // the first one becomes current.
            Assert.Equal(2, lib.EngineStyleCount);
            Assert.Equal("Formal", lib.GetEngineStyleName(1));
            Assert.Equal("Standard", lib.CurrentEngineStyle);

            lib.CurrentEngineStyle = "Formal";
            Assert.True(lib.InitializeStyles());
            Assert.Equal(1, lib.SelectedEngineStyle);

            // A pair with no engine leaves zero styles, yet InitializeStyles still reports true.
            lib.CurrentEnginePair = "French to German";
            Assert.True(lib.InitializeStyles());
            Assert.Equal(0, lib.EngineStyleCount);
        }

        [Fact]
        public void ChoosingPairSourceTargetAndStyle()
        {
            var lib = Lib();
            lib.SetEngineStyleIndex(1);
            // SetEnginePairIndexOutlook keeps the chosen Formal style, while SetEnginePairIndex
            // below clears the style to "".
            lib.SetEnginePairIndexOutlook(2);
            Assert.Equal(new[] { "English to Korean", "English", "Korean", "Formal" }, Status(lib));
            Assert.Equal(2, lib.SelectedEnginePair);

            lib.SetEnginePairIndex(1);
            Assert.Equal(new[] { "Japanese to English", "Japanese", "English", "" }, Status(lib));

            lib.CurrentEngineStyle = "Formal";
            // Target index 2 is Korean; Japanese to Korean has no engine, so EngineAvailable is
            // false and the style is cleared.
            lib.SetEngineTargetIndex(2);
            Assert.Equal("Japanese to Korean", lib.CurrentEnginePair);
            Assert.Equal("", lib.CurrentEngineStyle);
            Assert.False(lib.EngineAvailable);

            lib.CurrentEngineStyle = "Formal";
            // Source index 0 is English, which gives English to Korean, an installed pair; the
            // style is still cleared.
            lib.SetEngineSourceIndex(0);
            Assert.Equal("English to Korean", lib.CurrentEnginePair);
            Assert.Equal("", lib.CurrentEngineStyle);
            Assert.True(lib.EngineAvailable);

            lib.CurrentEnginePair = "French to German";
            lib.CurrentEngineSource = "French";
            lib.CurrentEngineTarget = "German";
            lib.CurrentEngineStyle = "Casual";
            // Names found in no list select index 0 in all four lists.
            Assert.Equal(new[] { 0, 0, 0, 0 },
                new[] { lib.SelectedEnginePair, lib.SelectedEngineSource, lib.SelectedEngineTarget, lib.SelectedEngineStyle });
        }

        [Fact]
        public void TranslatesWithTheCurrentPair()
        {
            var lib = Lib();
            // The translator replaces each \w+ run through the pair's glossary, and words missing
            // from it pass unchanged.
            Assert.Equal("こんにちは 世界", lib.SyncTranslate("hello world"));
            // Index 2 is English to Korean.
            lib.SetEnginePairIndex(2);
            Assert.Equal("안녕하세요 세계", lib.SyncTranslate("hello world"));
        }

        [Fact]
        public void HtmlModeAndEngineFailure()
        {
            var lib = Lib();
            const string html = "<b title=\"world\">hello</b>";
            // Passing 1 splits out tags whole and translates only the text between them, so the
            // title attribute survives; the one-argument call treats the tag as text and
            // translates "world" inside it.
            Assert.Equal("<b title=\"world\">こんにちは</b>", lib.SyncTranslate(html, 1));
            Assert.Equal("<b title=\"世界\">こんにちは</b>", lib.SyncTranslate(html));
            // After SetModeHTML(1), the one-argument call also leaves tags untouched.
            Assert.True(lib.SetModeHTML(1));
            Assert.Equal("<b title=\"world\">こんにちは</b>", lib.SyncTranslate(html));

            // Both overloads are expected to return "" for a pair with no engine, where
            // XlateHelper's Find throws COMException.
            foreach (Func<string> failing in new Func<string>[] { () => lib.SyncTranslate("hello"), () => lib.SyncTranslate("hello", 1) })
            {
                // Resetting to a working pair makes each failing call follow a successful
                // translation.
                lib.CurrentEnginePair = "English to Japanese";
                lib.SyncTranslate("hello");
                Assert.False(lib.IsTranslationOK());
                lib.CurrentEnginePair = "French to German";
                Assert.Equal("", failing());
                Assert.True(lib.IsTranslationOK());
            }
        }

        [Fact]
        public void CancelDialogShowsThePairAndReportsCancel()
        {
            var lib = Lib();
            Assert.True(lib.IsCancel());
            lib.SyncTranslate("hello");
            // The dialog is given the pair's UI name, and StdErr also requires ShowCancelDialog to
            // return true.
            Assert.Contains("engine=English > 日本語", StdErr(lib.ShowCancelDialog));
            Assert.False(lib.IsCancel());
            Assert.False(lib.IsTranslationOK());
            Assert.True(lib.HideCancelDialog());
            Assert.True(lib.IsCancel());
            Assert.True(lib.IsTranslationOK());

            lib.CurrentEnginePair = "French to German";
            // With no engine for the pair, the dialog is not shown and the call returns false.
            Assert.False(lib.ShowCancelDialog());
        }

        [Fact]
        public void AppletsGetTheirProgIDTextPairAndStyle()
        {
            var lib = Lib();
            lib.SetEngineStyleIndex(1);
            // Shared by every applet; only LaunchTranslationViewer2, given 1, reports both=1.
            const string tail = " pair=English to Japanese style=Formal text=hello";
            Assert.Equal("K22PTranslationAssistant.Application", lib.TranslationAssistantProgID);
            Assert.Contains("open K22PTranslationAssistant.Application both=0" + tail, StdErr(() => lib.LaunchTranslationAssistant("hello")));
            Assert.Contains("open K22PTranslationAssistant.Application both=0" + tail, StdErr(() => lib.SendToTA("hello")));
            Assert.Contains("open K22PTranslatorAssistantLight.Application both=0" + tail, StdErr(() => lib.LaunchTranslationViewer("hello")));
            Assert.Contains("open K22PTranslatorAssistantLight.Application both=1" + tail, StdErr(() => lib.LaunchTranslationViewer2("hello", 1)));
            Assert.Contains("open K22PDictionaryBrowserLight.Application both=0" + tail, StdErr(() => lib.LaunchDictionaryViewer("hello")));
            Assert.Contains("open K22PSearchTranslator.Application both=0" + tail, StdErr(() => lib.LaunchSearchTranslation("hello")));
            // Empty text prints nothing, yet StdErr still requires the call to return true.
            Assert.Equal("", StdErr(() => lib.SendToTA("")));
        }

        [Fact]
        public void StyleManagerAndFontPreferences()
        {
            var lib = Lib();
            // The style manager gets the current pair and style; the "x" argument does not appear
            // in the expected output.
            Assert.Contains("TranslationStyleManager pair=English to Japanese style=Standard", StdErr(() => lib.LaunchStyleManager("x")));
            Assert.Contains("ProductPreferences", StdErr(lib.LaunchFontPrefsEditor));
        }

        [Fact]
        public void SpeaksTextAndSkipsEmptyText()
        {
            var lib = Lib();
            Assert.Contains("speak text=hello", StdErr(() => lib.LaunchAddinSpeech("hello")));
            Assert.Equal("", StdErr(() => lib.LaunchAddinSpeech("")));
        }

        [Fact]
        public void ConfigIsKeptUnderTheStatusKey()
        {
            var lib = new CommonLib();
            string value = "kept";
            // A missing value leaves the ref argument unchanged.
            lib.GetConfig("PopupSearch", ref value);
            Assert.Equal("kept", value);
            lib.SetConfig("PopupSearch", "1");
            lib.GetConfig("PopupSearch", ref value);
            Assert.Equal("1", value);
            Assert.Equal("1", Registry.CurrentUser.OpenSubKey(StatusKey + @"\KoryaV22P\Chrome\Config").GetValue("PopupSearch"));
        }

        [Fact]
        public void InstalledProductsAreReadFromTheMachineKey()
        {
            var lib = new CommonLib();
            string name = "kept", version = "kept";
            string[] keys = { "kept" };
            lib.GetProductName("ProductName", ref name);
            // Before the machine key exists, each lookup returns 0 and leaves its ref argument as
            // "kept".
            Assert.Equal(0, lib.InstalledInfo("KoryaV22P", "Version", ref version));
            Assert.Equal(0, lib.GetSubKeyNames(ref keys));
            Assert.Equal(new[] { "kept", "kept", "kept" }, new[] { name, version, keys[0] });

            // Only ProductInfo is created and Version is never set, so version stays "kept" even
            // though InstalledInfo returns 1.
            Registry.LocalMachine.CreateSubKey(Product + @"\KoryaV22P\ProductInfo").SetValue("ProductName", "Korya");
            lib.GetProductName("ProductName", ref name);
            Assert.Equal(1, lib.InstalledInfo("KoryaV22P", "Version", ref version));
            Assert.Equal(1, lib.GetSubKeyNames(ref keys));
            Assert.Equal(new[] { "Korya", "kept" }, new[] { name, version });
            Assert.Equal("KoryaV22P", keys[0], ignoreCase: true); // Mono's store keeps key names in lower case
        }

        [Fact]
        public void ChromeNativeMessageHost()
        {
            new CommonLib().SetChromeNativeMessage("/opt/host.json");
            // GetValue("") reads the key's default value.
            Assert.Equal("/opt/host.json", Registry.CurrentUser.OpenSubKey(Chrome).GetValue(""));
        }

        [Fact]
        public void HtmlHelpNeedsTheInstallKey()
        {
            var lib = new CommonLib();
            // Without an InstallFolder value the call fails; the value set next makes it succeed.
            Assert.False(lib.LaunchHtmlHelp(@"\help.chm", "topic.htm"));
            Registry.LocalMachine.CreateSubKey(Product + @"\KoryaV22P").SetValue("InstallFolder", "/opt/korya");
            Assert.True(lib.LaunchHtmlHelp(@"\help.chm", "topic.htm"));
        }

        [Fact]
        public void LanguageAndFontFacts()
        {
            var lib = Lib();
            Assert.True(lib.IsDoubleBytesLanguage("Japanese"));
            // The language name is matched case-sensitively.
            Assert.False(lib.IsDoubleBytesLanguage("japanese"));
            Assert.False(lib.IsDoubleBytesLanguage("English"));
            lib.SetEnginePairIndex(2);
            // The fonts come from English to Korean in the default list.
            Assert.True(lib.GetSharedFontName(out string src, out string dst));
            Assert.Equal(new[] { "Arial", "Gulim" }, new[] { src, dst });
        }
    }
}
