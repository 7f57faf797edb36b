// Replacement of the maker's language-file library (VALRETIA.Framework.Text), written from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace VALRETIA.Framework.Text
{
    /// <summary>
    /// Texts of one language, read from a UTF-8 INI-like file: "[Section]" lines and "Key=Text" lines,
    /// stored as "Section.Key". Lines starting with ';' or '#' are comments; "\n" in a text is a newline.
    /// Return codes: 0 ok, 1 key not found, 2 substitution error, 3 value error.
    /// </summary>
    public class NLS
    {
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>Reads the file; a missing or unreadable file gives an empty table.</summary>
        public NLS(string languageFile)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(languageFile, Encoding.UTF8);
            }
            catch (Exception)
            {
                return;
            }
            string section = "";
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    section = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq <= 0)
                {
                    continue;
                }
                string key = line.Substring(0, eq).Trim();
                string text = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
                _texts[section.Length > 0 ? section + "." + key : key] = text;
            }
        }

        /// <summary>Returns the text of key, or the key itself with rc 1 when it is missing.</summary>
        public string GetNLString(string key, out int rc)
        {
            if (key != null && _texts.TryGetValue(key, out string text))
            {
                rc = 0;
                return text;
            }
            rc = 1;
            return key;
        }

        /// <summary>
        /// Returns the text of key with args substituted by string.Format (none when args is null or empty).
        /// rc 1: key not found, the key is returned; rc 2: bad format, the unsubstituted text is returned.
        /// </summary>
        public string GetNLString(string key, ref int rc, params object[] args)
        {
            string text = GetNLString(key, out rc);
            if (rc != 0 || args == null || args.Length == 0)
            {
                return text;
            }
            try
            {
                return string.Format(text, args);
            }
            catch (FormatException)
            {
                rc = 2;
                return text;
            }
        }

        /// <summary>Returns the integer value of key; 0 with rc 1 (not found) or rc 3 (not an integer).</summary>
        public int GetNLInt(string key, out int rc)
        {
            string text = GetNLString(key, out rc);
            if (rc != 0)
            {
                return 0;
            }
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
            {
                return value;
            }
            rc = 3;
            return 0;
        }

        /// <summary>Text of "section.key" with args substituted; "section.key" itself when missing.</summary>
        public string NLTranslate(string section, string key, params object[] args)
        {
            int rc = 0;
            return GetNLString(section + "." + key, ref rc, args);
        }

        /// <summary>Text of "Assembly." + text, or text unchanged when missing.</summary>
        public string TranslateAssembly(string text)
        {
            return _texts.TryGetValue("Assembly." + text, out string value) ? value : text;
        }
    }
}
