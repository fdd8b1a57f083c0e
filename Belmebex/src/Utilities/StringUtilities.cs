using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Belmebex.Utilities
{
    /// <summary>
    /// Small string helpers shared by the library and the licensing service.
    /// </summary>
    public static class StringUtilities
    {
        // Characters Windows does not allow in a file name, besides the control characters.
        private static readonly char[] InvalidFileNameCharacters = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>
        /// True when the text holds at least one letter or digit, e.g. false for " - ".
        /// </summary>
        public static bool ContainsAlphaNumericCharacters(string s)
        {
            return s.Any(char.IsLetterOrDigit);
        }

        /// <summary>
        /// Makes every line break CR LF: lone LF and lone CR become CR LF, existing CR LF pairs stay.
        /// </summary>
        public static string FixLineEndings(string s)
        {
            return Regex.Replace(s, "\r\n|\r|\n", "\r\n");
        }

        /// <summary>
        /// Joins the items' text with commas and no spaces, e.g. 1, 2, 3 gives "1,2,3"; no items give
        /// an empty string.
        /// </summary>
        public static string GetCommaSeparatedList<T>(IEnumerable<T> items)
        {
            return string.Join(",", items);
        }

        /// <summary>
        /// Replaces each character that Windows does not allow in a file name (\ / : * ? " &lt; &gt; |
        /// and control characters) with an underscore, e.g. "A/B: C" gives "A_B_ C".
        /// </summary>
        public static string MakeValidFileName(string s)
        {
            var sb = new StringBuilder(s.Length);

            foreach (char c in s)
            {
                if (char.IsControl(c) || InvalidFileNameCharacters.Contains(c))
                    sb.Append('_');
                else
                    sb.Append(c);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Keeps only the digits 0-9, e.g. "01 23 45.67" gives "01234567".
        /// </summary>
        public static string RemoveNonDigitCharacters(string s)
        {
            return new string(s.Where(c => c >= '0' && c <= '9').ToArray());
        }

        /// <summary>
        /// Removes every white-space character, e.g. "01 23 45" gives "012345".
        /// </summary>
        public static string RemoveWhitespace(string s)
        {
            return new string(s.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }
}
