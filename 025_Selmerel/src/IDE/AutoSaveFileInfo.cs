using System;
using Selmerel.Core;

namespace Selmerel.IDE
{
    /// <summary>
    /// Records one auto-saved document so it can be found again through its Key string.
    /// </summary>
    public class AutoSaveFileInfo
    {
        public string ActualFilePath;
        public ISupportsAutoSave AutoSave;
        public long WindowHash;
        public string FileContainingData;
        public DatabaseInfo DbInfo;
        public bool WasNewFile;
        string FileConnection;

        public string Key
        {
            // Fields are joined with commas; CreateFromKey keeps any commas of the path in it.
            // Example: 42,C:\a.xml,conn,False.
            get { return $"{WindowHash},{ActualFilePath},{FileConnection},{WasNewFile}"; }
        }

        /// <summary>
        /// Rebuilds only the four fields held in the key. AutoSave, FileContainingData and DbInfo
        /// stay unset. A key with fewer than three parts throws ArgumentOutOfRangeException.
        /// </summary>
        public static AutoSaveFileInfo CreateFromKey(string key)
        {
            var parts = key.Split(',');

            var autoSaveFileInfo = new AutoSaveFileInfo
            {
                WindowHash = (long)ValueConverter.ConvertIncomingData(parts[0], typeof(long)),
                ActualFilePath = string.Join(",", parts, 1, parts.Length - 3),
                FileConnection = parts[parts.Length - 2],
                WasNewFile = ValueConverter.ConvertBoolean(parts[parts.Length - 1]),
            };

            return autoSaveFileInfo;
        }
    }
}
