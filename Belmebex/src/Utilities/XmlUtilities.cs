/*
 * Removes the characters the pattern for a given XML version matches: hex character references
 * such as '&#x1F;', or raw control characters for version 'none'. The file method reads UTF-8
 * text, cleans it with the string method and rewrites the file only when something was removed.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Belmebex.Utilities
{
    public static class XmlUtilities
    {
        public static void StripIllegalXmlCharacters(string filePath, string XMLVersion)
        {
            string content = File.ReadAllText(filePath, Encoding.UTF8);
            int originLength = content.Length;
            content = StripIllegalXmlCharactersFromString(content, XMLVersion);
            //if file content was modified, rewrite new content back to file
            if (originLength != content.Length)
            {
                File.WriteAllText(filePath, content, Encoding.UTF8);
            }
            content = string.Empty;
        }
        public static string StripIllegalXmlCharactersFromString(string s, string XMLVersion)
        {
            string expressionString = string.Empty;
            switch (XMLVersion)
            {
                case "1.0":
                    expressionString = "&#x((10?|[2-F])FFF[EF]|FDD[0-9A-F]|7F|8[0-46-9A-F]|9[0-9A-F]|0?[0-8|B|C|E-F]|1[0-F]);";
                    break;
                case "1.1":
                    expressionString = "&#x((10?|[2-F])FFF[EF]|FDD[0-9A-F]|[19][0-9A-F]|7F|8[0-46-9A-F]|0?[1-8BCEF]|0?[0-8|B|C|E-F]|1[0-F]);";
                    break;
                case "none":
                    // Matches raw characters U+0000 to U+0008, U+000B, U+000C and U+000E to
                    // U+001F, keeping tab, line feed and carriage return.
                    expressionString = "[\\u0000-\\u0008\\u000B\\u000C\\u000E-\\u001F]";
                    break;
                default:
                    // Any version string other than '1.0', '1.1' or 'none' is rejected before a
                    // regex is built.
                    throw new Exception("Error: Invalid XML Version!");
            }
            // IgnoreCase lets lower-case hex digits match too, so both '&#x1f;' and '&#x1F;' are
            // removed.
            var expression = new System.Text.RegularExpressions.Regex(expressionString, RegexOptions.IgnoreCase);
            if (expression.IsMatch(s))
            {
                // Remove all matches of the regex by replacing them with empty string "".
                return expression.Replace(s, string.Empty);
            }
            return s;
        }
    }
}
