/*
 * Static checks used by the input forms: a directory must exist, and a filter must be non-blank
 * and free of characters that are invalid in file names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FileWatcher
{
    static class DataValidation
    {
        private static readonly ISet<char> InvalidPathChars = MakeInvalidPathCharsSet();


        public static bool ValidateDirectory(string path)
        {
            return (!string.IsNullOrWhiteSpace(path)  &&  Directory.Exists(path));
        }

        public static bool ValidateFilter(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter))  return false;

            var        chars  = filter.ToCharArray();
            IEnumerable<char>  wrongs = chars.Where(c => InvalidPathChars.Contains(c));

            return (wrongs.Count() == 0);
        }


        /// <summary>
        /// The wildcards are removed from the invalid set so that filters such as "*.txt" or
        /// "log?.dat" pass, while ones containing '|' or '/' fail.
        /// </summary>
        private static ISet<char> MakeInvalidPathCharsSet()
        {
            var set = new HashSet<char>(Path.GetInvalidFileNameChars());
            set.Remove('*');
            set.Remove('?');

            return set;
        }
    }
}
