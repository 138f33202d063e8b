// Stand-in for I2 Localization's LocalizationManager: terms read from the table the game ships in Resources/I2Languages.csv.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		// Header row: Key, then one column per language; the first language is the default.
		static List<string> s_languages;
		static Dictionary<string, List<string>> s_terms;
		static int s_current;

		static void Load()
		{
			if (s_terms != null) {
				return;
			}
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv"), Encoding.UTF8);
			List<string> header = SplitRow(lines[0]);
			s_languages = header.GetRange(1, header.Count - 1);
			s_terms = new Dictionary<string, List<string>>();
			for (int i = 1; i < lines.Length; i++) {
				if (lines[i].Length > 0) {
					List<string> row = SplitRow(lines[i]);
					s_terms[row[0]] = row.GetRange(1, row.Count - 1);
				}
			}
		}

		// One CSV row: fields split at commas; a field in double quotes may hold commas and "" for a quote.
		static List<string> SplitRow(string line)
		{
			List<string> fields = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++) {
				char c = line[i];
				if (quoted) {
					if (c != '"') {
						field.Append(c);
					} else if (i + 1 < line.Length && line[i + 1] == '"') {
						field.Append('"');
						i++;
					} else {
						quoted = false;
					}
				} else if (c == '"') {
					quoted = true;
				} else if (c == ',') {
					fields.Add(field.ToString());
					field.Clear();
				} else {
					field.Append(c);
				}
			}
			fields.Add(field.ToString());
			return fields;
		}

		/// <summary>The language name (a column of the table); setting a name the table lacks changes nothing.</summary>
		public static string CurrentLanguage {
			get {
				Load();
				return s_languages[s_current];
			}
			set {
				Load();
				int index = s_languages.IndexOf(value);
				if (index >= 0) {
					s_current = index;
				}
			}
		}

		/// <summary>The term's text in the current language, falling back to the first language when
		/// that cell is empty; null for a term the table lacks.</summary>
		public static string GetTermTranslation(string term)
		{
			Load();
			List<string> texts;
			if (term == null || !s_terms.TryGetValue(term, out texts)) {
				return null;
			}
			string text = s_current < texts.Count ? texts[s_current] : "";
			return text.Length > 0 ? text : texts[0];
		}

		/// <summary>The asset of that name (e.g. the font the "FONT" term names), from Resources.</summary>
		public static UnityEngine.Object FindAsset(string name)
		{
			return string.IsNullOrEmpty(name) ? null : UnityEngine.Resources.Load(name);
		}
	}
}
