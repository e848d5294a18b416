/*
 * Loads and saves data model documents, reading files of type DM through the legacy DbDataModel
 * format and converting them, while other files go through the base XML loader. After loading, the
 * document is repaired once the base post-load step has run.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer
{
    public class DataModelDocumentPersister : FlowPersister<DataModelDocument>
    {
        /// <summary>
        /// The base receives null plus "DataModel" twice; the runtime flag is kept in IsRuntime.
        /// </summary>
        public DataModelDocumentPersister(IProjectContext repository = null, bool isRuntime = false)
            : base(null, "DataModel", "DataModel", repository)
        {
            IsRuntime = isRuntime;
        }

        protected override void PerformPostLoad(DataModelDocument document, IDbConnection connection)
        {
            base.PerformPostLoad(document, connection);
            // Repair runs only after the base post-load has finished with the document.
            document.RepairModel();
        }

        public override DataModelDocument LoadXmlFromFile(string filePath, IFileContext context)
        {
            var type = filePath.GetFileType();

            if (type == FileType.DM)
                return LoadAndConvertLegacyModel(filePath, context);

            return base.LoadXmlFromFile(filePath, context);
        }

        private DataModelDocument LoadAndConvertLegacyModel(string filePath, IFileContext context)
        {
            var model = DbDataModel.Load(filePath);

            var converter = new DataModelToDataModelDocument(model);

            return converter.Convert();
        }

        public override void CreateAndSaveInstance(string filePath, IFileContext context = null)
        {
            // A new document gets a DbInfo with the null provider before it is saved, so it never
            // has a missing DbInfo.
            var model = CreateInstance();
            model.DbInfo = new DatabaseInfo() { DataProvider = DataProviderType.NullProvider };
            SaveXmlToFile(model, filePath, context);
        }
    }
}
