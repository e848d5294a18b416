/*
 * Holds facts recorded about one project file: its location, last write time, size, type, whether
 * it exists, any error, a named property list and a version string. The three-argument constructor
 * sets only existence, size and type and leaves the rest at their defaults.
 */
using System;
using Selmerel.Core;
using Selmerel.Core.Versioning;

namespace Selmerel.Versioning
{
    public class ProjectItemFileInfo
    {
        public ProjectItemFileInfo()
        {
        }

        public ProjectItemFileInfo(bool exists, long size, FileType fileType)
        {
            Exists = exists;
            Length = size;
            FileType = fileType;
        }

        public string Path { get; set; }
        public DateTime LastWriteTime { get; set; }
        public long Length { get; set; }
        public FileType FileType { get; set; }
        public bool Exists { get; set; }
        public ErrorInfo ErrorInfo { get; set; }
        public readonly ProjectPropertyList Properties = new ProjectPropertyList();
        public string Version { get; set; }
        public bool IsVersionDifferent => StringComparer.CurrentCultureIgnoreCase.Compare(Version, Version) != 0;
    }
}
