using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Intel.Calnotor.Pinning.ShellExt;

namespace Intel.Calnotor.Pinning
{
    static class PathHelper
    {
        private const int MAX_PATH = 260;
        private const int MAX_CUT_PATH = 253;

        /// <summary>
        /// Validate if path is not too long to pin/unpin
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        internal static bool IsValidPath(string path)
        {
            // A 253-character path containing '~' is rejected, as is any path of 260 or more
            // characters; e.g. 259 plain characters pass.
            if ((!path.Contains('~') || path.Length != MAX_CUT_PATH) &&
                path.Length < MAX_PATH)
                return true;

            return false;
        }

        /// <summary>
        /// Check if path are logically the same. Eg. c:/d/a is same to c:/d/a/
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        internal static bool ArePathsEqual(string p1, string p2)
        {
            var p1Norm = NormalizePath(p1);
            var p2Norm = NormalizePath(p2);
            return String.Equals(p1Norm, p2Norm, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Check if pat is on given logic volume (i.e. consider also \\.\Volume{...} namings)
        /// </summary>
        /// <param name="path"></param>
        /// <param name="volume"></param>
        /// <returns></returns>
        internal static bool IsPathOnVolume(string path, string volume)
        {
            // Everything except letters, spaces and hyphens is stripped, so "C:\" and "\\.\C:"
            // both reduce to "C"; digits are removed too, so only the letters of a volume GUID
            // take part.
            string pathVolumeNorm = _alphaNumRegex.Replace(Path.GetPathRoot(path), "");
            string volumeNorm = _alphaNumRegex.Replace(volume, "");

            if (pathVolumeNorm.Equals(volumeNorm, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Takes the given path and cuts off training directory separators and standard paths characters
        /// '\\.\' (do note yet in use) and '\\?\' (in use).
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private static string NormalizePath(string p)
        {
            // Null or empty input throws ArgumentNullException, which ArePathsEqual passes on to
            // its caller.
            if (string.IsNullOrEmpty(p))
                throw new ArgumentNullException();

            string afterCutout = p;

            // Only the four-character prefix is removed; e.g. "\\?\C:\a\" becomes "C:\a\" and then
            // "C:\a".
            if (p.StartsWith(@"\\.\") || p.StartsWith(@"\\?\"))
                afterCutout = p.Remove(0, 4);

            string endTrimmed = afterCutout.TrimEnd(_directorySeparators);

            // Trimming "C:\" leaves "C:", so the separator is restored to keep it a drive root
            // before Uri parsing.
            if (endTrimmed.EndsWith(":"))//for c: add the directory separator
                endTrimmed = endTrimmed + Path.DirectorySeparatorChar;

            try
            {
                // LocalPath returns a Windows-style path, so "c:/d/a" and "c:\d\a" compare equal.
                return new Uri(endTrimmed).LocalPath;
            }
            catch (Exception e) when (e is UriFormatException || e is ArgumentException)
            {
                // The error is logged and rethrown, so callers must handle it.
                Log4NetMediator.Logger.Warn($"Error while normalizing path: {p}");
                throw;
            }
        }

        static Regex _alphaNumRegex = new Regex("[^a-zA-Z -]");
        static char[] _directorySeparators = new char[2] { Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar };
    }
}
