/*
 * Groups an ordered list of TransferSetting objects with an error-handling choice and plugin list,
 * and aggregates over the settings. Licensed connectors and database infos are collected from
 * every setting, and database info replacement is forwarded to each one.
 * GetSettingsWithLocalSourceFiles walks the settings in order. For each one that reads a local
 * file, it checks the earlier settings to see whether that file is already written or read by a
 * predecessor. The type is shaped for XmlSerializer, with IsLocked excluded from the XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Packaging;
using File = System.IO.File;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Carries the setting concerned and its position in Settings, for the SettingAdded and
    /// SettingRemoved events.
    /// </summary>
    public class TransferBatchEventArgs : EventArgs
    {
        public int Index;
        public TransferSetting Setting;

        public TransferBatchEventArgs(TransferSetting setting, int index)
        {
            Setting = setting;
            Index = index;
        }
    }

    /// <summary>
    /// Lets the serializer accept a TransferBatchTableCopy wherever a TransferBatch is declared.
    /// </summary>
    [XmlInclude(typeof(TransferBatchTableCopy))]
    public class TransferBatch : PersistableBase, ILicensedObject, ISupportsReplaceDbInfo
    {
        public const string TableName = "TransferBatch";

        /// <summary>
        /// Getter-only list whose order matters: the preceding-setting checks treat a lower index
        /// as an earlier setting.
        /// </summary>
        public NamedObjectList<TransferSetting> Settings { get; } = new NamedObjectList<TransferSetting>();

        public event EventHandler<TransferBatchEventArgs> SettingAdded;

        public event EventHandler<TransferBatchEventArgs> SettingRemoved;

        public List<PluginInfo> Plugins { get; set; } = new List<PluginInfo>();

        
        /// <summary>
        /// Gets or sets how the batch execution is to handle any error
        /// </summary>
        public TransferErrorAction TransferErrorAction { get; set; }

        /// <summary>
        /// Gets whether any of the settings in this batch uses a file
        /// that is in local file system as source
        /// </summary>
        public bool HasLocalSourceFiles
        {
            get
            {
                // Stops at the first setting reporting a local source file; an empty batch yields
                // false.
                foreach (TransferSetting setting in Settings)
                {
                    if (setting.HasLocalSourceFile)
                        return true;
                }

                return false;
            }
        }


        /// <summary>
        /// Gets/sets whether or not this batch is locked, reflecting
        /// a locking action performed when scheduled and possibly
        /// in progress
        /// </summary>
        /// <remarks>Used when using the AdminConsole</remarks>
        [XmlIgnore]
        public bool IsLocked { get; set; }

        /// <summary>
        /// For example, if setting 0 writes C:\data\x.csv and setting 1 reads c:\DATA\X.CSV,
        /// setting 1 is left out because the paths match ignoring case. A setting reading a file
        /// that no earlier setting writes or reads is returned.
        /// </summary>
        public TransferSetting[] GetSettingsWithLocalSourceFiles()
        {
            var toReturn = new List<TransferSetting>();

            for (var i = 0; i < Settings.Count; i++)
            {
                var setting = Settings[i];

                if (!setting.HasLocalSourceFile)
                    continue;

                // The cast relies on every setting with HasLocalSourceFile having a FileLayout
                // source with a resolved path. Settings whose resolved UNC path is empty are not
                // returned.
                var filePath = ((FileLayout) setting.Source).ReaderOptions.FilePathResolved.UncPath; //already has the filepath, if one had to be found

                if (!string.IsNullOrEmpty(filePath) && !IsOutputOfAPrecedingSetting(filePath, i) && !IsSourceOfAPrecedingSetting(filePath, i))
                {
                    toReturn.Add(setting);
                }
            }

            return toReturn.ToArray();
        }

        private bool IsSourceOfAPrecedingSetting(string filePath, int settingIndex)
        {
            for (var i = 0; i < settingIndex; i++)
            {
                var setting = Settings[i];

                if (setting.Source is FileLayout)
                {
                    var layout = setting.Source as FileLayout;

                    if (layout.ReaderOptions.FilePathResolved is null || string.IsNullOrEmpty(layout.ReaderOptions.FilePathResolved.UncPath))
                        return false;

                    // Both paths are upper-cased, so the comparison ignores case.
                    if (layout.ReaderOptions.FilePathResolved.UncPath.ToUpper() == filePath.ToUpper())
                        return true;
                }
            }

            return false;
        }

        private bool IsOutputOfAPrecedingSetting(string filePath, int settingIndex)
        {
            for (var i = 0; i < settingIndex; i++)
            {
                var setting = Settings[i];

                if (setting.Destination is FileLayout)
                {
                    var layout = setting.Destination as FileLayout;

                    // Earlier destinations without a resolved path are skipped, and the search
                    // goes on to the next setting.
                    if (layout.WriterOptions.FilePathResolved is null || string.IsNullOrEmpty(layout.WriterOptions.FilePathResolved.UncPath))
                        continue;

                    if (layout.WriterOptions.FilePathResolved.UncPath.ToUpper() == filePath.ToUpper())
                        return true;
                }
            }

            return false;
        }

        internal void CheckLicense()
        {
        }

        #region ILicensedObject Members

        public IEnumerable<ILicensedConnector> SourceConnectors
        {
            get
            {
                List<ILicensedConnector> connectors = new List<ILicensedConnector>();
                // Connectors are concatenated in setting order; duplicates across settings are
                // kept.
                foreach (TransferSetting setting in Settings)
                {
                    connectors.AddRange(setting.SourceConnectors);
                }

                return connectors;
            }
        }

        public IEnumerable<ILicensedConnector> DestinationConnectors
        {
            get
            {
                List<ILicensedConnector> connectors = new List<ILicensedConnector>();
                foreach (TransferSetting setting in Settings)
                {
                    connectors.AddRange(setting.DestinationConnectors);
                }

                return connectors;
            }
        }

        public string LicenseCode => Strings.Batch;

        #endregion
        #region ISupportsReplaceDbInfo Members

        public DatabaseInfo[] GetDbInfos()
        {
            List<DatabaseInfo> list = new List<DatabaseInfo>();
            foreach (TransferSetting setting in Settings)
                list.AddRange(setting.GetDbInfos());

            // Duplicates are removed by the key GetDetail(true). For example, two settings
            // pointing at the same database give two infos with one key, and only the first is
            // kept.
            Dictionary<string, DatabaseInfo> oDictInfo = new Dictionary<string, DatabaseInfo>();
            foreach (DatabaseInfo info in list)
            {
                if (oDictInfo.ContainsKey(info.GetDetail(true)) == false)
                    oDictInfo.Add(info.GetDetail(true), info);
            }
            list.Clear();
            list.AddRange(oDictInfo.Values);

            return list.ToArray();
        }

        /// <summary>
        /// Forwards the same replacement map to each setting in turn; the method is virtual so a
        /// derived batch can override it.
        /// </summary>
        public virtual void ReplaceDbInfos(DatabaseInfoMapCollection maps)
        {
            foreach (TransferSetting setting in Settings)
                setting.ReplaceDbInfos(maps);
        }

        #endregion
    }
}
