/*
 * Implements IFileDirAccessProvider with direct System.IO calls, giving callers a replaceable
 * layer over the file system.
 */
using System.Collections.Generic;
using System.IO;

namespace Intel.Calnotor.Pinning.ShellExt
{
    public class FileDirAccessProvider : IFileDirAccessProvider
    {
        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// This is an iterator, so Directory.EnumerateFiles runs only when enumeration starts. A
        /// missing or inaccessible directory therefore throws on the first MoveNext, not at this
        /// call.
        /// </summary>
        public IEnumerable<string> EnumerateFiles(string path)
        {
            foreach (string file in Directory.EnumerateFiles(path))
            {
                yield return file;
            }
        }

        public IEnumerable<string> EnumerateDirectories(string path)
        {
            foreach (string directory in Directory.EnumerateDirectories(path))
            {
                yield return directory;
            }
        }

        public long GetFileSize(string path)
        {
            // FileInfo.Length throws FileNotFoundException for a missing file or a directory path.
            return new FileInfo(path).Length;
        }

        public string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

    }
}
