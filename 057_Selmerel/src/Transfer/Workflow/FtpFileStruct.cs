/*
 * Holds the metadata of one FTP directory entry. Equality uses only Name and Size, so entries that
 * differ only in time, owner, flags or path compare equal.
 */
using System;
using System.Diagnostics;

namespace Selmerel.Transfer.Workflow
{
    [DebuggerDisplay("{GetType()} {Name}")]
    public struct FtpFileStruct
    {
        /// <summary>
        /// Default value of the struct: null strings, zero Size, false IsDirectory and
        /// DateTime.MinValue.
        /// </summary>
        public static FtpFileStruct Empty;
        public DateTime CreateTime;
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
            if (!(obj is FtpFileStruct))
            {
                return false;
            }

            var another = (FtpFileStruct)obj;

            return another.Name == Name && another.Size == Size;
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, using 0 for a null Name, so equal
            // entries share a hash.
            return (Name != null ? Name.GetHashCode() : 0) ^ Size.GetHashCode();
        }
    }
}
