/*
 * A persisted record of an uploaded file: where it can be downloaded, where it is stored, who
 * uploaded it and when, how many hours it lives, and its access permission.
 */
using System;

namespace Selmerel.Core
{
    [PersistableTable]
    public class DownloadPathInfo
    {
        [PersistableColumn]
        public string DownloadPath { get; set; }

        [PersistableColumn]
        public string AbsolutePath { get; set; }

        [PersistableColumn]
        public int TimeToLiveHours { get; set; }

        [PersistableColumn] 
        public string UploadedBy { get; set; }

        [PersistableColumn]
        public DateTime UploadDtTm { get; set; }

        /// <summary>
        /// The enum is stored by name rather than by number.
        /// </summary>
        [PersistableColumn(EnumStorage = EnumStorage.Name)]
        public FileAccessPermission AccessPermission { get; set; }
    }
}
