/*
 * Creates the import record and the import file that one bulk load needs, and deletes the file
 * afterwards. Build creates the import, then the file linked to it and to an existing import map,
 * with the CSV text as its content. ImportFileId stays set so the caller can read the import log
 * and later call Close.
 */
using System;
using Selmerel.Localization;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Types;
using Selmerel.Core;
using Microsoft.Xrm.Sdk.Query;

namespace DynamicsCrm.Ado.Net
{
    class ImportBuilder
    {
        private readonly DynConnection Connection;

        private readonly bool EnableDedup;

        private readonly bool IsUpdate;

        private readonly Table Table;

        public Guid ImportFileId;

        private Guid ImportId;


        public ImportBuilder(DynConnection connection, string tableName, bool isUpdate, bool enableDedup)
        {
            Connection = connection;
            Table = connection.GetTable(new TableInfo { Name = tableName });
            IsUpdate = isUpdate;
            EnableDedup = enableDedup;
        }

        public Guid Build(Guid importMapId, string dataFilePath)
        {
            // ModeCode is 1 for updates and 0 for inserts; the name uses the clock's ticks.
            var import = new Import
            {
                IsImport = true,
                ModeCode = new OptionSetValue(IsUpdate ? 1 : 0),
                Name = string.Format(Localizable.Strings.LorlaviaBulkInsertForP0P1,Table.Name, DateTime.Now.Ticks.ToString())
            };

            ImportId = Connection.CrmOrganizationService.Create(import);

            ImportFileId = BuildFile(importMapId, dataFilePath);
            return ImportId;
        }

        public void Close()
        {
            if (ImportFileId != Guid.Empty)
                Connection.CrmOrganizationService.Delete("importfile", ImportFileId);
        }

        private Guid BuildFile(Guid importMapId, string dataFilePath)
        {
            // SourceEntityName carries the same _1 suffix that ImportMapBuilder writes into its
            // column mappings, and IsFirstRowHeader makes the file's first row the headers those
            // mappings refer to by column name.
            var importFile = new ImportFile
            {
                Name = string.Format(Localizable.Strings.LorlaviaImportFileForTableP0P1,Table.Name, DateTime.Now.ToString()),
                Source = dataFilePath,
                SourceEntityName = Table.Name + "_1",
                TargetEntityName = Table.Name,
                IsFirstRowHeader = true
            };
            // Duplicate detection follows the option only for inserts; updates always turn it off.
            if (!IsUpdate)
            {
                importFile.EnableDuplicateDetection = EnableDedup;
            }
            else
            {
                importFile.EnableDuplicateDetection = false;
            }
            importFile.DataDelimiterCode = new OptionSetValue(1);
            importFile.FieldDelimiterCode = new OptionSetValue(2);
            importFile.FileTypeCode = new OptionSetValue(0);
            importFile.ImportMapId = new EntityReference("importmap", importMapId);
            importFile.ImportId = new EntityReference("import", ImportId);
            importFile.ProcessCode = new OptionSetValue(1);
            importFile.Content = FilePath.ReadAllText(dataFilePath, null);

            try
            {
                // The assignment records the id before returning; a DynException from Create is
                // wrapped with a file creation message.
                return ImportFileId = Connection.CrmOrganizationService.Create(importFile);
            }
            catch (DynException ex)
            {
                throw new DynException(Localizable.Messages.ErrorCreatingBulkUpdateFile.Text, ex);
            }
        }
    }
}
