using System;
using System.Collections.Concurrent;
using System.Xml.Serialization;

namespace Selmerel.Core
{
	[Serializable]
	public class DbDescriptorFile
	{
		private static readonly ConcurrentDictionary<string, DbDescriptorFile> DescriptorFiles = new(JaldaLinContext.Comparers.CaseInsensitiveComparer);
		public readonly NamedObjectList<TableDescriptor> Tables = new();

        public string FilePath { get; set; }

        public void ApplyDescriptors(TableInfo tableInfo)
        {
            if (!Tables.TryGet(tableInfo.FullName, out var ts))
            {
                return;
            }

            tableInfo.Descriptor = ts;

            // If it is a table, lets apply descriptors as well
            if (tableInfo is not Table table)
            {
                return;
            }

            if (ts.Columns.Count == 0)
            {
                return;
            }

            foreach (ColumnDescriptor cd in ts.Columns)
            {
                if (table.Columns.TryGet(cd.Name, out var column))
                {
                    column.Descriptor = cd;
                }
            }
        }

        public static void ApplyDescriptors(TableInfo tableInfo, string descriptorFilePath)
        {
            if (string.IsNullOrWhiteSpace(descriptorFilePath))
            {
                return;
            }

            // Try and get from internal dictionary
            // if we cannot, then load the descriptor. If this is an invalid file, we will get null, but we will cache it, so we dont try to reload it all the time.


            if (!DescriptorFiles.TryGetValue(descriptorFilePath, out var descriptorFile))
            {
                LoadDescriptorFile(descriptorFilePath);
                DescriptorFiles.TryGetValue(descriptorFilePath, out descriptorFile);
            }

            descriptorFile?.ApplyDescriptors(tableInfo);
        }

        private static void LoadDescriptorFile(string descriptorFilePath)
        {
            try
            {
                // Need to load the file and apply it.
                if (!Selmerel.Core.FilePath.FileExists(descriptorFilePath, null))
                {
                    return;
                }

                var dbDescriptorFile = (DbDescriptorFile)XmlConverter.XmlFileToClassObject(descriptorFilePath, typeof(DbDescriptorFile));

                DescriptorFiles.TryAdd(descriptorFilePath, dbDescriptorFile);
            }
            catch (Exception e)
            {
                DescriptorFiles.TryAdd(descriptorFilePath, null);
            }
        }
    }
}
