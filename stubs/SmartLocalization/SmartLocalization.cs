// Stand-in for SmartLocalization: LanguageManager reads the language files in Resources/
// (Language.<code>.txt beside the program, one "key=text" a line); LanguageHelper gives the
// system's two-letter language code. A language with no file falls back to English.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SmartLocalization
{
	public static class LanguageHelper
	{
		public static string Get2LetterISOCodeFromSystemLanguage()
		{
			return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "iv" ? "en" : CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		}
	}

	public class LanguageManager
	{
		public const string DefaultLanguage = "en";
		static LanguageManager instance;
		readonly Dictionary<string, string> texts = new Dictionary<string, string>();
		public string CurrentLanguage { get; private set; }

		public static LanguageManager Instance { get { return instance ?? (instance = new LanguageManager()); } }

		/// <summary>The folder the language files are read from.</summary>
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

		static string FileFor(string code) { return Path.Combine(ResourcesFolder, "Language." + code + ".txt"); }

		public void ChangeLanguage(string languageCode)
		{
			if (!File.Exists(FileFor(languageCode))) languageCode = DefaultLanguage;
			if (languageCode == CurrentLanguage) return;
			texts.Clear();
			if (File.Exists(FileFor(languageCode)))
				foreach (string line in File.ReadAllLines(FileFor(languageCode)))
				{
					int eq = line.IndexOf('=');
					if (eq > 0) texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
				}
			CurrentLanguage = languageCode;
		}

		public string GetTextValue(string key)
		{
			return texts.TryGetValue(key, out string text) ? text : null;
		}
	}
}
