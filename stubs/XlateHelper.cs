// Stand-in for the translation engine's COM helper server (XlateHelper). There is no COM on these
// machines, so this managed class takes its place. It reads the installed engines from an engine
// list: the file that the XLATEHELPER_ENGINES environment variable names, else engines.txt beside
// the program. One engine a line, fields split by '|':
//   pair | style names (comma-separated) | source font | target font | glossary (source=target ...)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace SolviDex
{
    internal class Engine
    {
        public string Pair;
        public string[] Styles;
        public string SourceFont;
        public string TargetFont;
        public Dictionary<string, string> Glossary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static List<Engine> Load()
        {
            string path = Environment.GetEnvironmentVariable("XLATEHELPER_ENGINES");
            if (String.IsNullOrEmpty(path))
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "engines.txt");
            var engines = new List<Engine>();
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                    continue;
                string[] fields = line.Split('|').Select(s => s.Trim()).ToArray();
                var engine = new Engine { Pair = fields[0], Styles = fields[1].Split(',').Select(s => s.Trim()).ToArray(), SourceFont = fields[2], TargetFont = fields[3] };
                foreach (string entry in fields[4].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] words = entry.Split('=');
                    engine.Glossary[words[0]] = words[1];
                }
                engines.Add(engine);
            }
            return engines;
        }

        public string Word(string word)
        {
            return Glossary.TryGetValue(word, out string target) ? target : word;
        }

        public static string[] Languages(string pair)
        {
            return new[] { pair.Substring(0, pair.IndexOf(' ')), pair.Substring(pair.LastIndexOf(' ') + 1) };
        }
    }

    public class XlateHelper : IXlateHelper
    {
        private readonly List<Engine> fEngines = Engine.Load();
        private string fPair;
        private int fModeHTML;

        private Engine Find(string pair)
        {
            Engine engine = fEngines.FirstOrDefault(e => e.Pair == pair);
            if (engine == null)
                throw new COMException("No engine for " + pair);
            return engine;
        }

        public int IsEngineAvailable(string bstrPair)
        {
            return fEngines.Any(e => e.Pair == bstrPair) ? 1 : 0;
        }

        public string GetUILanguageName(string lang, UILANGUAGETYPE type, UILANGUAGESHORTCUT shortcut)
        {
            CultureInfo culture = CultureInfo.GetCultures(CultureTypes.NeutralCultures)
                .FirstOrDefault(c => c.EnglishName == lang);
            return culture != null ? culture.NativeName : lang;
        }

        public string GetUILanguagePair(string pair, UILANGUAGESHORTCUT shortcut)
        {
            string[] langs = Engine.Languages(pair);
            return GetUILanguageName(langs[0], UILANGUAGETYPE.UILANGUAGE_LANGUAGE_FROM, shortcut) + " > "
                + GetUILanguageName(langs[1], UILANGUAGETYPE.UILANGUAGE_LANGUAGE_TO, shortcut);
        }

        public string GetEngineName(string bstrPair)
        {
            return GetUILanguagePair(bstrPair, UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE);
        }

        public object GetPrefsNames(string pair)
        {
            return Find(pair).Styles.ToArray();
        }

        // The stand-in has no localized style names, so each style shows under its own name.
        public object GetUIPrefsNames2(string pair, Array names)
        {
            return names.Cast<string>().ToArray();
        }

        public void SetEnginePair(string bstrPair)
        {
            fPair = bstrPair;
        }

        // One glossary serves every style of a pair, so the style does not change the result.
        public void SetEnginePairAndPrefs(string pair, string style)
        {
            fPair = pair;
        }

        public void SetModeHTML(int mode)
        {
            fModeHTML = mode;
        }

        public string SyncTranslate(string bstrSrc)
        {
            Engine engine = Find(fPair);
            MatchEvaluator word = m => engine.Word(m.Value);
            if (fModeHTML == 0)
                return Regex.Replace(bstrSrc, @"\w+", word);
            return String.Concat(Regex.Split(bstrSrc, "(<[^>]*>)")
                .Select(part => part.StartsWith("<") ? part : Regex.Replace(part, @"\w+", word)));
        }

        public string SyncTranslateForWord(string bstrSrc)
        {
            return Find(fPair).Word(bstrSrc);
        }

        public void GetDefaultFontName(string pair, out string srcFont, out string dstFont)
        {
            Engine engine = Find(pair);
            srcFont = engine.SourceFont;
            dstFont = engine.TargetFont;
        }

        // The applets, the style manager and the preference editors are other programs of the
        // product, which are not here: each call names on standard error what would open.
        public void LaunchKoryaAppletEx(string progId, int both, string text, string pair, string style)
        {
            Console.Error.WriteLine("open {0} both={1} pair={2} style={3} text={4}", progId, both, pair, style, text);
        }

        public void ShowTranslationStyleManager(int a, int b, string pair, string style)
        {
            Console.Error.WriteLine("open TranslationStyleManager pair={0} style={1}", pair, style);
        }

        public void EditProductPreferences()
        {
            Console.Error.WriteLine("open ProductPreferences");
        }

        public void EditCommonPreferences()
        {
            Console.Error.WriteLine("open CommonPreferences");
        }
    }
}
