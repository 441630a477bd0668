/*
 * Wraps a set of COM translation helpers in one stateful object that add-ins use to pick a
 * translation engine and translate text. The current selection is held as internal-name strings:
 * an engine pair of the form "Source to Target", its source and target languages, and a style.
 * Beside these sit lists of internal names, with display-name arrays that line up with them by
 * index. The expected order of calls is: LoadEngineStatus restores a saved selection from the
 * current user's registry, InitializeEngines builds the lists and replaces an unavailable pair,
 * and InitializeStyles fills the styles for that pair. After that, the index members drive UI
 * lists, and SyncTranslate and the Launch methods pass the current pair and style to the helper.
 * Most public methods catch every exception and report failure only through a bool or int result,
 * or not at all.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using DalleTia.Interfaces;

using SolviDex;
using FILTERLANGUAGESLib;
using TranslatorAssistantLib;
using TAROHELPERLib;

namespace CommonLibrary
{
    /// <summary>
    /// Keeps the selection strings and the lists between calls, so one instance must live across
    /// the initialize, select, and translate steps.
    /// </summary>
    public class CommonLib
    {
        /// <summary>
        /// PRODUCTID names the product's registry keys, and PRODUCTKEY prefixes every ProgID below.
        /// </summary>
        private const string PRODUCTID = "KoryaV22P";
        private const string PRODUCTKEY = "K22P";
        /// <summary>
        /// Each ProgID is built by concatenation; for example, PRODUCTKEY + "SearchTranslator" +
        /// ".Application" gives "K22PSearchTranslator.Application".
        /// </summary>
        private const string fProgID_TranslationAssistantLight = PRODUCTKEY + "TranslatorAssistantLight" + ".Application";
        private const string fProgID_DictionaryBrowserLight = PRODUCTKEY + "DictionaryBrowserLight" + ".Application";
        private const string fProgID_SearchTranslator = PRODUCTKEY + "SearchTranslator" + ".Application";
        private const string fProgID_TranslationStyleManager = PRODUCTKEY + "TranslationStyleManager" + ".Application";
        /// <summary>
        /// Used only to test whether this ProgID is registered, in AgentSpeechEnabled.
        /// </summary>
        private const string fProgID_Agent = PRODUCTKEY + "Agent" + ".LVSpeech";
        private const string fProgID_TranslationAssistant = PRODUCTKEY+ "TranslationAssistant" + ".Application";
        /// <summary>
        /// Root under HKEY_CURRENT_USER. Per-caller selections are stored under a subkey of it, and
        /// settings under its Config subkey.
        /// </summary>
        private const string fStatusRegistryKey = @"Software\DalleTia_Corp\" + PRODUCTID + @"\Chrome";
        /// <summary>
        /// Value names written by SaveEngineStatus and read back by LoadEngineStatus; they must
        /// stay identical in both.
        /// </summary>
        private const string fEnginePairName = @"EnginePair";
        private const string fEngineSourceName = @"EngineSource";
        private const string fEngineTargetName = @"EngineTarget";
        private const string fEngineStyleName = @"EngineStyle";
        private const string fExtensionPopupName = @"PopupSearch";
        /* Chromeレジストリ */
        private const string CHROME_NATIVEMESSAGINGHOSTS = @"Software\Google\Chrome\NativeMessagingHosts";
        /// <summary>
        /// Chrome looks up a native messaging host under this name, and SetChromeNativeMessage
        /// writes the host manifest path as this key's default value.
        /// </summary>
        private const string CHROME_NATIVEKEY = @"jp.co.dalletia.trans.koryaisp";
        /// <summary>
        /// HKEY_LOCAL_MACHINE key whose InstallFolder value gives LaunchHtmlHelp its base folder.
        /// </summary>
        private const string fHelpInfoKey = @"SOFTWARE\DalleTia_Corp\" + PRODUCTID;
        private const string fHelpInfoName = "InstallFolder";
        /// <summary>
        /// Parent key whose subkeys GetSubKeyNames lists.
        /// </summary>
        private const string fDalleTiaCorpKey = @"SOFTWARE\DalleTia_Corp";
        private const string c_execTranslatorAssistantLight = @"\K22PTranslatorAssistantLightApp.exe";
        /// <summary>
        /// Created in the constructor; if one of the constructors there throws, this field and the
        /// ones after it stay null.
        /// </summary>
        private XlateHelper fXlateHelper;
        private FilterLanguagePair fFilterLang;
        private VBAHelper fVBAHelper;
        private HelperCom fTaroHelper;
        private TranslationAssistantApplication fTranslatorAssistant;
        private ModuleInfo m_moduleInfo;
        /// <summary>
        /// Set to true in the constructor only when all four helpers were created. SyncTranslate
        /// sets it to false before each translation and back to true only on failure, and IsCancel
        /// sets it to true on cancellation.
        /// </summary>
        private bool g_TranslationOK;
        /// <summary>
        /// Current selection in internal names; the pair has the form "Source to Target", for
        /// example "English to Japanese".
        /// </summary>
        private string fEnginePair;
        private string fSourceLanguage;
        private string fTargetLanguage;
        private string fEngineStyle;
        /// <summary>
        /// Internal-name lists; the display arrays below hold the matching display name at the same
        /// index.
        /// </summary>
        private Array fEnginePairs;
        private Array fSourceLanguages;
        private Array fTargetLanguages;
        private Array fEngineStyles;
        private Array fEnginePairsUI;
        private Array fSourceLanguagesUI;
        private Array fTargetLanguagesUI;
        private Array fEngineStylesUI;
        /// <summary>
        /// Any failure is written to the console and swallowed, so the object is still created even
        /// when some helpers are null.
        /// </summary>
        public CommonLib()
        {
            try
            {
                fXlateHelper = new XlateHelper();
                fFilterLang = new FilterLanguagePair();
                fVBAHelper = new VBAHelper();
                fTaroHelper = new HelperCom();
                g_TranslationOK = true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Takes the text before the first space as the source and the text after the last space as
        /// the target. For "English to Japanese", the first space is at index 7, giving "English",
        /// and the last is at 10, so Substring(11) gives "Japanese". A pair with no space makes
        /// Substring(0, -1) throw.
        /// </summary>
        private void EnginePairToSourceTarget()
        {
            int pos = fEnginePair.IndexOf(' ');
            fSourceLanguage = fEnginePair.Substring(0, pos);
            pos = fEnginePair.LastIndexOf(' ');
            fTargetLanguage = fEnginePair.Substring(pos + 1);
        }

        /// <summary>
        /// Reads fEnginePair, so LoadEngineStatus or the CurrentEnginePair setter must run first.
        /// Returns false on any exception, leaving the fields partly updated.
        /// </summary>
        public bool InitializeEngines(bool isExJonly)
        {
            try
            {
                if (isExJonly)
                {
                    // With isExJonly, the lists are fixed: two pairs, and the same two languages
                    // for source and target. This always leads into the two-pair branch below.
                    fEnginePairs = Array.CreateInstance(typeof(string), 2);
                    fSourceLanguages = Array.CreateInstance(typeof(string), 2);
                    fTargetLanguages = Array.CreateInstance(typeof(string), 2);
                    fEnginePairs.SetValue("English to Japanese", 0);
                    fEnginePairs.SetValue("Japanese to English", 1);
                    fSourceLanguages.SetValue("English", 0);
                    fSourceLanguages.SetValue("Japanese", 1);
                    fTargetLanguages.SetValue("English", 0);
                    fTargetLanguages.SetValue("Japanese", 1);
                }
                else
                {
                    // The source list and the target list come from the same call, so they hold
                    // the same languages.
                    fEnginePairs = (Array)fFilterLang.GetFilteringLanguagePairs();
                    fSourceLanguages = (Array)fFilterLang.GetFilteringLanguages();
                    fTargetLanguages = (Array)fFilterLang.GetFilteringLanguages();
                }
                //0.1.1 check logic added.
                if (fEnginePairs.Length > 2)
                {
                    // With more than two pairs, display names are built for both language lists
                    // and for every pair, each stored at the index of its internal name.
                    int source_langi = 0, target_langi = 0, pair_langi = 0;
                    fSourceLanguagesUI = Array.CreateInstance(typeof(string), fSourceLanguages.Length);
                    foreach (string SourceLanguage in fSourceLanguages)
                    {
                        fSourceLanguagesUI.SetValue(
                            fXlateHelper.GetUILanguageName(
                                SourceLanguage,
                                UILANGUAGETYPE.UILANGUAGE_LANGUAGE_ONLY,
                                UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE)
                            , source_langi);
                        source_langi++;
                    }
                    fTargetLanguagesUI = Array.CreateInstance(typeof(string), fTargetLanguages.Length);
                    foreach (string TargetLanguage in fTargetLanguages)
                    {
                        fTargetLanguagesUI.SetValue(
                            fXlateHelper.GetUILanguageName(
                                TargetLanguage,
                                UILANGUAGETYPE.UILANGUAGE_LANGUAGE_ONLY,
                                UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE)
                            , target_langi);
                        target_langi++;
                    }
                    fEnginePairsUI = Array.CreateInstance(typeof(string), fEnginePairs.Length);
                    foreach (string EnginePair in fEnginePairs)
                    {
                        fEnginePairsUI.SetValue(
                            fXlateHelper.GetUILanguagePair(
                                EnginePair,
                                UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE)
                            , pair_langi);
                        pair_langi++;
                    }
                    // If the current pair is unavailable, every source–target combination is tried
                    // in list order and the first available one is taken. For sources [A, B] and
                    // targets [A, B], the order is "A to A", "A to B", "B to A", "B to B". If none
                    // is available, fEnginePair is left at the last combination tried, and the
                    // source and target keep their earlier values.
                    if (fXlateHelper.IsEngineAvailable(fEnginePair) == 0)
                    {
                        bool found = false;
                        foreach (string SourceLanguage in fSourceLanguages)
                        {
                            foreach (string TargetLanguage in fTargetLanguages)
                            {
                                // Uses the same "Source to Target" format that
                                // EnginePairToSourceTarget splits apart.
                                fEnginePair = SourceLanguage + " to " + TargetLanguage;
                                if (fXlateHelper.IsEngineAvailable(fEnginePair) != 0)
                                {
                                    fSourceLanguage = SourceLanguage;
                                    fTargetLanguage = TargetLanguage;
                                    found = true;
                                    break;
                                }
                            }
                            // Ends the outer loop as well once a match is found.
                            if (found)
                                break;
                        }
                    }
                }
                else if (fEnginePairs.Length == 2)
                {
                    // With exactly two pairs, the language display lists are built as above, but
                    // the fallback tries only the two listed pairs, not every combination.
                    int source_langi = 0, target_langi = 0;
                    fSourceLanguagesUI = Array.CreateInstance(typeof(string), fSourceLanguages.Length);
                    foreach (string SourceLanguage in fSourceLanguages)
                    {
                        fSourceLanguagesUI.SetValue(
                            fXlateHelper.GetUILanguageName(
                                SourceLanguage,
                                UILANGUAGETYPE.UILANGUAGE_LANGUAGE_ONLY,
                                UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE)
                            , source_langi);
                        source_langi++;
                    }
                    fTargetLanguagesUI = Array.CreateInstance(typeof(string), fTargetLanguages.Length);
                    foreach (string TargetLanguage in fTargetLanguages)
                    {
                        fTargetLanguagesUI.SetValue(
                            fXlateHelper.GetUILanguageName(
                                TargetLanguage,
                                UILANGUAGETYPE.UILANGUAGE_LANGUAGE_ONLY,
                                UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE)
                            , target_langi);
                        target_langi++;
                    }
                    fEnginePairsUI = Array.CreateInstance(typeof(string), 2);
                    fEnginePairsUI.SetValue(
                        fXlateHelper.GetUILanguagePair(
                            (string)fEnginePairs.GetValue(0),
                            UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE)
                        , 0);
                    fEnginePairsUI.SetValue(
                        fXlateHelper.GetUILanguagePair(
                            (string)fEnginePairs.GetValue(1),
                            UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE)
                        , 1);
                    // If neither listed pair is available, fEnginePair keeps its unavailable
                    // value.
                    if (fXlateHelper.IsEngineAvailable(fEnginePair) == 0)
                    {
                        foreach (string EnginePair in fEnginePairs)
                        {
                            if (fXlateHelper.IsEngineAvailable(EnginePair) != 0)
                            {
                                fEnginePair = EnginePair;
                                EnginePairToSourceTarget();
                                break;// start from 0.
                            }
                        }
                    }
                }
                else if (fEnginePairs.Length == 1)
                {
                    // With one pair, that pair becomes the selection whatever was saved. The
                    // language display arrays are not rebuilt in this branch.
                    fEnginePairsUI = Array.CreateInstance(typeof(string), 1);
                    fEnginePairsUI.SetValue(
                        fXlateHelper.GetUILanguagePair(
                            (string)fEnginePairs.GetValue(0),
                            UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE)
                        , 0);
                    fEnginePair = (string)fEnginePairs.GetValue(0);
                    EnginePairToSourceTarget();
                }
                else // length==0
                {
                    // With no pairs, the selection is cleared to empty strings.
                    fEnginePairsUI = Array.CreateInstance(typeof(string), 0);
                    fEnginePair = "";
                    fSourceLanguage = "";
                    fTargetLanguage = "";
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Needs fEnginePair to be set. For an unavailable pair, both style arrays become empty;
        /// otherwise they are filled from the helper. Returns false on any exception, including an
        /// empty style list, where GetValue(0) throws.
        /// </summary>
        public bool InitializeStyles()
        {
            try
            {
                if (fXlateHelper.IsEngineAvailable(fEnginePair) == 0)
                {
                    fEngineStyles = Array.CreateInstance(typeof(string), 0);
                    fEngineStylesUI = Array.CreateInstance(typeof(string), 0);
                }
                else
                {
                    fEngineStyles = (Array)fXlateHelper.GetPrefsNames(fEnginePair);
                    fEngineStylesUI = (Array)fXlateHelper.GetUIPrefsNames2(fEnginePair, fEngineStyles);
                    // Only an empty style is replaced with the first one. A saved name that is
                    // missing from the list is kept, and SelectedEngineStyle then reports 0. The
                    // Set*Index methods that clear the style leave it empty until this method runs
                    // again.
                    if (fEngineStyle == "")
                        fEngineStyle = (string)fEngineStyles.GetValue(0);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The defaults are assigned first, so a registry failure leaves English to Japanese with
        /// an empty style. The subkey keeps each caller's selection separate.
        /// </summary>
        public void LoadEngineStatus(string subkey)
        {
            fEnginePair = "English to Japanese";
            fSourceLanguage = "English";
            fTargetLanguage = "Japanese";
            fEngineStyle = "";
            try
            {
                String keyname = CommonLib.fStatusRegistryKey + "\\" + subkey;
                // CreateSubKey opens the key, creating it if it is missing. Each value that is
                // absent keeps the default passed to GetValue.
                RegistryKey regKey = Registry.CurrentUser.CreateSubKey(keyname, RegistryKeyPermissionCheck.ReadWriteSubTree);
                fEnginePair = (String)regKey.GetValue(fEnginePairName, fEnginePair);
                fSourceLanguage = (String)regKey.GetValue(fEngineSourceName, fSourceLanguage);
                fTargetLanguage = (String)regKey.GetValue(fEngineTargetName, fTargetLanguage);
                fEngineStyle = (String)regKey.GetValue(fEngineStyleName, fEngineStyle);
                regKey.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes all four selection strings under the caller's subkey; any failure is ignored.
        /// </summary>
        public void SaveEngineStatus(string subkey)
        {
            try
            {
                String keyname = CommonLib.fStatusRegistryKey + "\\" + subkey;
                RegistryKey regKey = Registry.CurrentUser.CreateSubKey(keyname, RegistryKeyPermissionCheck.ReadWriteSubTree);
                regKey.SetValue(fEnginePairName, fEnginePair);
                regKey.SetValue(fEngineSourceName, fSourceLanguage);
                regKey.SetValue(fEngineTargetName, fTargetLanguage);
                regKey.SetValue(fEngineStyleName, fEngineStyle);
                regKey.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The incoming value acts as the default when the name is missing, and it is left
        /// unchanged on any failure.
        /// </summary>
        public void GetConfig(string valuename, ref string value)
        {
            try
            {
                String keyname = CommonLib.fStatusRegistryKey + @"\Config";
                RegistryKey regKey = Registry.CurrentUser.CreateSubKey(keyname, RegistryKeyPermissionCheck.ReadWriteSubTree);
                value = (String)regKey.GetValue(valuename, value);
                regKey.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes a string to the same Config subkey that GetConfig reads.
        /// </summary>
        public void SetConfig(string valuename, string value)
        {
            try
            {
                String keyname = CommonLib.fStatusRegistryKey + @"\Config";
                RegistryKey regKey = Registry.CurrentUser.CreateSubKey(keyname, RegistryKeyPermissionCheck.ReadWriteSubTree);
                regKey.SetValue(valuename, value);
                regKey.Close();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Read-only access to HKEY_LOCAL_MACHINE. If the key is missing, OpenSubKey returns null,
        /// the GetValue call throws, and the exception is caught, so value stays unchanged.
        /// </summary>
        public void GetProductName(String valuename, ref String value)
        {
            try
            {
                String keyname = @"SOFTWARE\DalleTia_Corp\" + PRODUCTID + @"\ProductInfo";
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(keyname);
                value = (String)regKey.GetValue(valuename, value);
                regKey.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Registers the native messaging host by writing the JSON manifest path as the default
        /// (unnamed) value of the host's key.
        /// </summary>
        public void SetChromeNativeMessage(string calljsonpath)
        {
            try
            {
                string keyname = CHROME_NATIVEMESSAGINGHOSTS + @"\" + CHROME_NATIVEKEY;
                RegistryKey regKey = Registry.CurrentUser.CreateSubKey(keyname, RegistryKeyPermissionCheck.ReadWriteSubTree);
                regKey.SetValue("", calljsonpath);
                regKey.Close();
            }
            catch
            {
            }
        }



        /// <summary>
        /// Returns true only when the helper exists and the call did not throw. Unlike the
        /// two-argument SyncTranslate, nothing here resets the mode to 0.
        /// </summary>
        public bool SetModeHTML(int nMode)
        {
            try
            {
                if (fXlateHelper != null)
                {
                    fXlateHelper.SetModeHTML(nMode);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns 1 and fills the array when the parent key exists; otherwise it returns 0 and
        /// leaves the array as it was.
        /// </summary>
        public int GetSubKeyNames(ref string[] arySubKeyNames)
        {
            int retval = 0;
            try
            {
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(CommonLib.fDalleTiaCorpKey);
                if (regKey != null)
                {
                    arySubKeyNames = regKey.GetSubKeyNames();
                    regKey.Close();
                    retval = 1;
                }
            }
            catch
            {
            }
            return retval;
        }

        /// <summary>
        /// Like GetProductName, but for any product key. It returns 1 whenever the ProductInfo key
        /// exists, even if the value is absent and value keeps its default.
        /// </summary>
        public int InstalledInfo(string productkey, string valuename, ref string value)
        {
            int retval = 0;
            try
            {
                String keyname = @"SOFTWARE\DalleTia_Corp\" + productkey + @"\ProductInfo";
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(keyname);
                if (regKey != null)
                {
                    value = (String)regKey.GetValue(valuename, value);
                    regKey.Close();
                    retval = 1;
                }
            }
            catch
            {
            }
            return retval;
        }

        /// <summary>
        /// EngineAvailable turns the helper's int result into a bool: any nonzero value means
        /// available.
        /// </summary>
        public string TranslationAssistantProgID { get { return CommonLib.fProgID_TranslationAssistant; } }
        public bool EngineAvailable { get { return fXlateHelper.IsEngineAvailable(fEnginePair) != 0; } }
        public bool AgentSpeechEnabled
        {
            // GetTypeFromProgID returns null for an unregistered ProgID, so this only checks
            // registration and creates nothing.
            get { return Type.GetTypeFromProgID(CommonLib.fProgID_Agent) != null; }
        }

        /// <summary>
        /// Compares exactly and case-sensitively against five internal language names; any other
        /// name gives false.
        /// </summary>
        public bool IsDoubleBytesLanguage(string strLang)
        {
            if (strLang == "Japanese")
                return true;
            if (strLang == "Chinese")
                return true;
            if (strLang == "ChineseS")
                return true;
            if (strLang == "ChineseT")
                return true;
            if (strLang == "Korean")
                return true;
            return false;
        }

        public bool IsTranslationOK()
        {
            return g_TranslationOK;
        }

        /// <summary>
        /// The out strings start as "", so a caller sees empty names when the helper throws and
        /// false is returned.
        /// </summary>
        public bool GetSharedFontName(out string SrcFont, out string DstFont)
        {
            SrcFont = "";
            DstFont = "";
            try
            {
                fXlateHelper.GetDefaultFontName(fEnginePair, out SrcFont, out DstFont);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Valid only after InitializeEngines has assigned the list; before that, fEnginePairs is
        /// null.
        /// </summary>
        public int EnginePairCount { get { return fEnginePairs.Length; } }
        public int SelectedEnginePair
        {
            get
            {
                // A pair missing from the list, such as one left over after an unsuccessful
                // fallback, reports index 0, so a UI list selects its first entry.
                int idx = Array.IndexOf(fEnginePairs, fEnginePair);
                if (idx == -1) // error handling
                    return 0;
                return idx;
            }
        }
        /// <summary>
        /// The setter changes only the pair string; the source, target, and style are not updated,
        /// unlike in SetEnginePairIndex.
        /// </summary>
        public string CurrentEnginePair
        {
            set { fEnginePair = value; }
            get { return fEnginePair; }
        }
        public int EngineSourceCount { get { return fSourceLanguages.Length; } }
        public int SelectedEngineSource
        {
            get
            {
                int idx = Array.IndexOf(fSourceLanguages, fSourceLanguage);
                if (idx == -1) // error handling
                    return 0;
                return idx;
            }
        }
        public string CurrentEngineSource
        {
            set { fSourceLanguage = value; }
            get { return fSourceLanguage; }
        }
        public int EngineTargetCount { get { return fTargetLanguages.Length; } }
        public int SelectedEngineTarget
        {
            get
            {
                int idx = Array.IndexOf(fTargetLanguages, fTargetLanguage);
                if (idx == -1) // error handling
                    return 0;
                return idx;
            }
        }
        public string CurrentEngineTarget
        {
            set { fTargetLanguage = value; }
            get { return fTargetLanguage; }
        }

        /// <summary>
        /// The index follows the order of fEnginePairs. An index out of range makes GetValue throw.
        /// </summary>
        public string GetEnginePairName(int index)
        {
            return (string)fEnginePairsUI.GetValue(index);
        }

        /// <summary>
        /// Selecting a pair clears the style and re-derives the source and target from the pair
        /// text.
        /// </summary>
        public void SetEnginePairIndex(int selectedIndex)
        {
            fEnginePair = (string)fEnginePairs.GetValue(selectedIndex);
            fEngineStyle = "";
            EnginePairToSourceTarget();
        }

        /// <summary>
        /// Same as SetEnginePairIndex, but the current style is kept.
        /// </summary>
        public void SetEnginePairIndexOutlook(int selectedIndex)
        {
            fEnginePair = (string)fEnginePairs.GetValue(selectedIndex);
            EnginePairToSourceTarget();
        }

        public string GetEngineSourceName(int index)
        {
            return (string)fSourceLanguagesUI.GetValue(index);
        }

        /// <summary>
        /// Rebuilds the pair from the new source and the current target. For example, source
        /// "Japanese" with target "English" gives "Japanese to English". The result may not be in
        /// fEnginePairs, in which case SelectedEnginePair reports 0.
        /// </summary>
        public void SetEngineSourceIndex(int selectedIndex)
        {
            fSourceLanguage = (string)fSourceLanguages.GetValue(selectedIndex);
            fEnginePair = fSourceLanguage + " to " + fTargetLanguage;
            fEngineStyle = "";
        }

        public string GetEngineTargetName(int index)
        {
            return (string)fTargetLanguagesUI.GetValue(index);
        }

        /// <summary>
        /// Mirror of SetEngineSourceIndex: the new target combines with the current source, and the
        /// style is cleared.
        /// </summary>
        public void SetEngineTargetIndex(int selectedIndex)
        {
            fTargetLanguage = (string)fTargetLanguages.GetValue(selectedIndex);
            fEnginePair = fSourceLanguage + " to " + fTargetLanguage;
            fEngineStyle = "";
        }

        public int EngineStyleCount { get { return fEngineStyles.Length; } }
        /// <summary>
        /// An unknown or empty style reports index 0.
        /// </summary>
        public int SelectedEngineStyle
        {
            get
            {
                int idx = Array.IndexOf(fEngineStyles, fEngineStyle);
                if (idx == -1) // error handling
                    return 0;
                return idx;
            }
        }
        public string CurrentEngineStyle
        {
            set { fEngineStyle = value; }
            get { return fEngineStyle; }
        }


        public string GetEngineStyleName(int index)
        {
            return (string)fEngineStylesUI.GetValue(index);
        }

        /// <summary>
        /// Stores the internal style name; the display name at the same index comes from
        /// GetEngineStyleName.
        /// </summary>
        public void SetEngineStyleIndex(int selectedIndex)
        {
            fEngineStyle = (string)fEngineStyles.GetValue(selectedIndex);
        }

        /// <summary>
        /// Pushes the pair and style to the helper before every call, since the selection may have
        /// changed since the last one. On any exception it returns "" and sets the flag to true; a
        /// successful translation leaves the flag false.
        /// </summary>
        public string SyncTranslate(string strSrc)
        {
            try
            {
                g_TranslationOK = false;
                fXlateHelper.SetEnginePairAndPrefs(fEnginePair, fEngineStyle);
                return fXlateHelper.SyncTranslate(strSrc);
            }
            catch
            {
                g_TranslationOK = true;
                return "";
            }
        }

        /// <summary>
        /// With nModeHTML equal to 0, the text is translated in whatever mode the helper already
        /// has, for example a mode set by SetModeHTML.
        /// </summary>
        public string SyncTranslate(string strSrc, int nModeHTML)
        {
            try
            {
                g_TranslationOK = false;
                fXlateHelper.SetEnginePairAndPrefs(fEnginePair, fEngineStyle);
                string strDst = "";
                // The HTML mode applies only to this call and is reset to 0 afterwards, also
                // when SyncTranslate throws.
                if (nModeHTML != 0)
                {
                    fXlateHelper.SetModeHTML(nModeHTML);
                    // An exception from SyncTranslate passes through the finally block to the
                    // outer catch, which returns "" and sets the flag.
                    try
                    {
                        strDst = fXlateHelper.SyncTranslate(strSrc);
                    }
                    finally
                    {
                        fXlateHelper.SetModeHTML(0);
                    }
                }
                else
                {
                    strDst = fXlateHelper.SyncTranslate(strSrc);
                }
                return strDst;
            }
            catch
            {
                g_TranslationOK = true;
                return "";
            }
        }


        /// <summary>
        /// Looks up the display name at the index of the current pair. If the pair is not in the
        /// list, the index is -1, GetValue throws, and the method returns false.
        /// </summary>
        public bool ShowCancelDialog()
        {
            try
            {
                int idx = Array.IndexOf(fEnginePairs, fEnginePair);
                string strEngineName = (string)fEnginePairsUI.GetValue(idx);
                fVBAHelper.ShowCancelDialog(strEngineName);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool HideCancelDialog()
        {
            try
            {
                fVBAHelper.HideCancelDialog();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when the helper's bCancel reads 0, or when reading it throws. In both cases
        /// g_TranslationOK is set to true.
        /// </summary>
        public bool IsCancel()
        {
            bool retval;
            //validation c# to c++
            try
            {
                retval = fVBAHelper.bCancel == 0;
            }
            catch
            {
                retval = true;
            }
            if (retval)
                g_TranslationOK = true;
            return retval;
        }

        /// <summary>
        /// Each Launch method hands the helper a ProgID, a mode argument (0 here), the text, and
        /// the current pair and style. Any exception makes it return false.
        /// </summary>
        public bool LaunchTranslationAssistant(string s)
        {
            try
            {
                fXlateHelper.LaunchKoryaAppletEx(CommonLib.fProgID_TranslationAssistant, 0, s, fEnginePair, fEngineStyle);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool LaunchTranslationViewer(string s)
        {
            try
            {
                fXlateHelper.LaunchKoryaAppletEx(CommonLib.fProgID_TranslationAssistantLight,
                    0, s, fEnginePair, fEngineStyle);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes both as the mode argument instead of 0.
        /// </summary>
        public bool LaunchTranslationViewer2(string s, int both)
        {
            try
            {
                fXlateHelper.LaunchKoryaAppletEx(CommonLib.fProgID_TranslationAssistantLight,
                    both, s, fEnginePair, fEngineStyle);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool LaunchDictionaryViewer(string s)
        {
            try
            {
                fXlateHelper.LaunchKoryaAppletEx(CommonLib.fProgID_DictionaryBrowserLight,
                    0, s, fEnginePair, fEngineStyle);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool LaunchSearchTranslation(string s)
        {
            try
            {
                fXlateHelper.LaunchKoryaAppletEx(CommonLib.fProgID_SearchTranslator,
                    0, s, fEnginePair, fEngineStyle);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Null or empty text does nothing and still returns true.
        /// </summary>
        public bool LaunchAddinSpeech(string s)
        {
            try
            {
                if (s != null && s.Length > 0)
                {
                    fTaroHelper.LVSpeechWithSelectLanguage(s);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the style manager with 0, 0 and the current pair and style.
        /// </summary>
        public bool LaunchStyleManager(string s)
        {
            try
            {
                fXlateHelper.ShowTranslationStyleManager(0, 0, fEnginePair, fEngineStyle);

            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool LaunchFontPrefsEditor()
        {
            try
            {
                fXlateHelper.EditProductPreferences();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The install folder comes from HKEY_LOCAL_MACHINE, and the file name is appended directly
        /// after "\AddinFiles", so it must start with a backslash. For example, folder "C:\X" with
        /// file "\h.chm" gives "C:\X\AddinFiles\h.chm". A missing key or value makes the call
        /// throw, and the method returns false.
        /// </summary>
        public bool LaunchHtmlHelp(String file, String contents)
        {
            try
            {
                string exe, path;
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(CommonLib.fHelpInfoKey);
                path = (String)regKey.GetValue(CommonLib.fHelpInfoName);
                regKey.Close();
                exe = path + "\\AddinFiles" + file;
                Help.ShowHelp(null, exe, HelpNavigator.Topic, contents);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Null or empty text returns true without launching anything; otherwise it behaves like
        /// LaunchTranslationAssistant.
        /// </summary>
        public bool SendToTA(string src)
        {
            try
            {
                if (String.IsNullOrEmpty(src))
                    return true;
                fXlateHelper.LaunchKoryaAppletEx(TranslationAssistantProgID, 0, src, CurrentEnginePair, CurrentEngineStyle);
            }
            catch
            {
                return false;
            }
            return true;
        }



    }
}
