/*
 * Two path helpers: one decides directory equality by comparing URI paths without case, and one
 * matches a name against a wildcard filter by turning the filter into a regular expression.
 */
using System;
using System.Text.RegularExpressions;

namespace FileWatcher
{
    static class FileSystemHelpers
    {
        public static bool IsSameDir(string first, string second)
        {
            var uriFirst = new Uri(first);
            var uriSecond = new Uri(second);
            return Uri.Compare(uriFirst, uriSecond, UriComponents.Path,
                UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Example: "*.txt" escapes to "\*\.txt" and becomes "^.*\.txt$", so "a.txt" matches and
        /// "a.txt.bak" does not. The match is case-sensitive.
        /// </summary>
        public static bool MatchesFilter(string toCheck, string filter)
        {
            string regex = "^" + Regex.Escape(filter).Replace("\\*", ".*")
                                                     .Replace("\\?", ".") + "$";
            return Regex.Match(toCheck, regex).Success;
        }
    }
}
