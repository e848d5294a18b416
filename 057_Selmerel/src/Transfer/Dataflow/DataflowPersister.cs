using System;
using System.ComponentModel.Design;
using System.Net.Http;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer;



namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Persister class for the DataflowDocument class.
    /// </summary>
    public class DataflowPersister : FlowPersister<DataflowDocument>
    {

        /// <summary>
        /// Constructs an instance of DataflowPersister
        /// </summary>
        /// <param name="repository">The repository object that can be used to load the connections and sample files</param>
        /// <param name="isRuntime">Is this persister being used at runtime</param>
        public DataflowPersister(IProjectContext repository = null, bool isRuntime = false, IServerComponentHost host = null)
            : base(host, "Dataflow", "Dataflow", repository)
        {
            IsRuntime = isRuntime;
        }

        public override DataflowDocument LoadXmlFromFile(string filePath, IFileContext context)
        {
            // The file type is read here but not used before loading.
            var fileType = filePath.GetFileType();

            return base.LoadXmlFromFile(filePath, context);
        }

        public override async Task<DataflowDocument> LoadXmlFromFileAsync(string filePath, IFileContext context)
        {
            var fileType = filePath.GetFileType();

            var dataflowDocument = await base.LoadXmlFromFileAsync(filePath, context);
            return dataflowDocument;
        }


        /// <summary>
        /// Legacy database types are repaired only after the base post-load step has finished.
        /// </summary>
        protected override void PerformPostLoad(DataflowDocument obj, string filePath)
        {
            base.PerformPostLoad(obj, filePath);
            obj.RepairLegacyDbTypes();
        }
    }
}
