// Stand-in for Java.IO (java.io.File) over the local file system.
using System;
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";

        public File(string path)
        {
            Path = path ?? "";
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent?.Path ?? "", child ?? ""))
        {
        }

        public string Path { get; }
        /// <summary>
        /// GetFullPath resolves "." and ".." segments, whereas java.io.File.getAbsolutePath keeps
        /// them as written.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(Path.Length == 0 ? "." : Path);
        public string Name => System.IO.Path.GetFileName(Path.TrimEnd('/', '\\'));
        public string Parent => System.IO.Path.GetDirectoryName(AbsolutePath);
        public bool IsAbsolute => System.IO.Path.IsPathRooted(Path);

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
        public long Length() => System.IO.File.Exists(Path) ? new FileInfo(Path).Length : 0;

        public bool Mkdir()
        {
            if (Exists() || !Directory.Exists(Parent ?? ""))
            {
                return false;
            }
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool CreateNewFile()
        {
            if (Exists())
            {
                return false;
            }
            if (!Directory.Exists(Parent ?? ""))
            {
                throw new IOException("No such file or directory: " + Path);
            }
            System.IO.File.Create(Path).Dispose();
            return true;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(Path))
            {
                System.IO.File.Delete(Path);
                return true;
            }
            if (Directory.Exists(Path) && Directory.GetFileSystemEntries(Path).Length == 0)
            {
                Directory.Delete(Path);
                return true;
            }
            return false;
        }

        public override string ToString() => Path;
    }
}
