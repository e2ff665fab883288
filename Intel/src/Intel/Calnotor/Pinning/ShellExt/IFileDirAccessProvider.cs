/*
 * Declares the file and directory queries (existence, listing, file size and parent folder) that
 * PreFetchingItemsCollector uses to walk an app's folder and add up its file sizes.
 */
using System.Collections.Generic;

namespace Intel.Calnotor.Pinning.ShellExt
{
    public interface IFileDirAccessProvider
    {
        bool FileExists(string path);

        bool DirectoryExists(string path);

        IEnumerable<string> EnumerateFiles(string path);

        IEnumerable<string> EnumerateDirectories(string path);

        long GetFileSize(string path);

        string GetDirectoryName(string path);
    }
}
