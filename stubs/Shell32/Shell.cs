// Stand-in for Windows' shell automation objects (Shell32.Shell and its folders, items and
// links), which are not here. It opens folders and items on disk and reads the target of a shell
// link (.lnk) file from the file itself.
using System;
using System.IO;
using System.Text;

namespace Shell32
{
    /// <summary>
    /// The shell's root automation object.
    /// </summary>
    public class Shell
    {
        /// <summary>
        /// A Folder for a folder that exists, else null.
        /// </summary>
        public Folder NameSpace(string dir)
        {
            return Directory.Exists(dir) ? new ShellFolder(dir) : null;
        }
    }

    internal class ShellFolder : Folder
    {
        private readonly string _path;

        public ShellFolder(string path)
        {
            _path = path;
        }

        public string Title
        {
            get { return System.IO.Path.GetFileName(_path); }
        }

        /// <summary>
        /// An item of this folder that exists, else null.
        /// </summary>
        public FolderItem ParseName(string bName)
        {
            string path = System.IO.Path.Combine(_path, bName);
            return File.Exists(path) || Directory.Exists(path) ? new ShellFolderItem(path) : null;
        }
    }

    internal class ShellFolderItem : FolderItem
    {
        private const int HeaderSize = 0x4C;
        private const int LinkFlagsOffset = 0x14;
        private const uint HasLinkTargetIDList = 0x1;
        private const uint HasLinkInfo = 0x2;
        private const uint VolumeIDAndLocalBasePath = 0x1;
        private static readonly Guid LinkClsid = new Guid("00021401-0000-0000-C000-000000000046");

        public ShellFolderItem(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Renaming an item is not done here.
        /// </summary>
        public string Name
        {
            get { return System.IO.Path.GetFileName(Path); }
            set { throw new NotSupportedException("Renaming shell items is not supported here"); }
        }

        public string Path { get; }

        /// <summary>
        /// A shell link begins with its header size, 0x4C, and the link class id.
        /// </summary>
        public bool IsLink
        {
            get
            {
                byte[] header = new byte[HeaderSize];
                if (!File.Exists(Path))
                    return false;
                using (var stream = File.OpenRead(Path))
                {
                    if (stream.Read(header, 0, HeaderSize) != HeaderSize)
                        return false;
                }
                byte[] clsid = new byte[16];
                Array.Copy(header, 4, clsid, 0, 16);
                return BitConverter.ToUInt32(header, 0) == HeaderSize && new Guid(clsid) == LinkClsid;
            }
        }

        /// <summary>
        /// The link that this item holds, else null.
        /// </summary>
        public object GetLink
        {
            get { return IsLink ? new ShellLinkObject(ReadTarget(File.ReadAllBytes(Path))) : null; }
        }

        /// <summary>
        /// The target is the local base path followed by the common path suffix, both kept in the
        /// LinkInfo that follows the header and the optional item id list; null when the link
        /// holds no local path.
        /// </summary>
        private static FolderItem ReadTarget(byte[] link)
        {
            uint linkFlags = BitConverter.ToUInt32(link, LinkFlagsOffset);
            int linkInfo = HeaderSize;
            if ((linkFlags & HasLinkTargetIDList) != 0)
                linkInfo += 2 + BitConverter.ToUInt16(link, HeaderSize);
            if ((linkFlags & HasLinkInfo) == 0)
                return null;

            uint linkInfoFlags = BitConverter.ToUInt32(link, linkInfo + 8);
            if ((linkInfoFlags & VolumeIDAndLocalBasePath) == 0)
                return null;

            int localBasePathOffset = (int)BitConverter.ToUInt32(link, linkInfo + 16);
            int commonPathSuffixOffset = (int)BitConverter.ToUInt32(link, linkInfo + 24);
            return new ShellFolderItem(ReadString(link, linkInfo + localBasePathOffset) + ReadString(link, linkInfo + commonPathSuffixOffset));
        }

        private static string ReadString(byte[] data, int start)
        {
            int end = Array.IndexOf(data, (byte)0, start);
            return Encoding.Default.GetString(data, start, end - start);
        }
    }

    /// <summary>
    /// A shell link; Target is the item that it points to.
    /// </summary>
    public class ShellLinkObject
    {
        public ShellLinkObject(FolderItem target)
        {
            Target = target;
        }

        public FolderItem Target { get; }
    }
}
