/*
 * Turns a query text into a dataflow document by parsing it as a script against the current
 * project's archive, with a dependency tracker built from that archive's shared-items provider.
 * GetDataflow then names the result after a fixed file under the test-data path and saves it only
 * when the license package's IsQaOrExperimental flag is set. Any exception from naming or saving
 * is swallowed, so the built flow is still returned.
 */
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;
using System.Collections.Concurrent;

namespace Selmerel.TransferFlowUI
{
    public class AtlDataflowCreator
    {
        private const string TestFlowName = "AtlTestingFlow";

        public AtlDataflowCreator(string query)
        {
            Query = query;
        }

        private string Query { get; }

        public DataflowDocument GetDataflow()
        {
            var dataflow = GenerateFlow();

            try
            {
                dataflow.Name = FilePath.Combine(JaldaLinContext.Paths.TestData, TestFlowName + ".df");

                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
                {
                    dataflow.Save(dataflow.Name);
                }
            }
            catch (Exception)
            {
            }            

            return dataflow;
        }

        private DataflowDocument GenerateFlow()
        {
            var context = GetQueryContext();
            var archive = JaldaLinContext.ProjectController.GetArchive();
            var dependencyTracker = new DependencyTracker(archive.GetSharedItemsProvider());

            // The query text is read through a StringReader, so the script is parsed from memory
            // and not from a file.
            var dataflow = new AtlScriptInfo(new StringReader(context.Query), archive, dependencyTracker).BuildDataflow();

            return dataflow;
        }

        private AtlContext GetQueryContext()
        {
            return new AtlContext(Query);
        }
    }
}
