/*
 * Holds one remote listing entry with times, size, name and path, and defines equality by name and
 * size only.
 */
using System;
using System.Diagnostics;

namespace Selmerel.Core
{
    [DebuggerDisplay("{GetType()} {Name}")]
    public struct FtpFileStruct
    {
        /// <summary>
        /// Never assigned here, so it holds the default value of every field.
        /// </summary>
        public static FtpFileStruct Empty;
        public DateTime CreateTime;
        public DateTime ModifiedTime;
        public string Flags;
        public string Group;
        public bool IsDirectory;
        public string Name;
        public string Owner;
        public long Size;
        public string Path;

        public static bool operator ==(FtpFileStruct m1, FtpFileStruct m2)
        {
            return m1.Equals(m2);
        }

        public static bool operator !=(FtpFileStruct m1, FtpFileStruct m2)
        {
            return !m1.Equals(m2);
        }

        public override bool Equals(object obj)
        {
            var file = (FtpFileStruct)obj;
            // Two entries with the same name and size are equal even when paths or times differ; a
            // null or non-FtpFileStruct argument makes the cast throw.
            return file.Name == Name &&
                   file.Size == Size;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
