/*
 * Loads a flow document from a file, choosing the loader by the file's extension. LoadObject
 * lowers the extension and dispatches to one private loader per type. Most loaders build a
 * persister and call LoadXmlFromFile, while archive and report-model files go through their own
 * document types. The persister-based loaders rethrow persistence and transfer failures as
 * SchedulerException, with the original as the inner exception, so callers handle one exception
 * type.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Scheduler;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using System;
using System.IO;
using FilePath = Selmerel.Core.FilePath;

namespace Selmerel.Transfer.Server
{
    public static class DocumentLoader
    {
        public static object LoadObject(string filePath, string? startItem = null)
        {
            // A null or empty path yields null instead of an exception.
            if (string.IsNullOrEmpty(filePath))
            {
                return null;
            }

            var ext = FilePath.GetExtension(filePath);

            // The match ignores case, and the cases include the leading dot: an extension of ".WF"
            // lowers to ".wf" and reaches LoadWorkflow.
            switch (ext.ToLower())
            {
                case ".df":
                    return LoadDataflow(filePath);
                case ".sf":
                    return LoadsubDataflow(filePath);
                case ".wf":
                    return LoadWorkflow(filePath);
                case ".wfs":
                    return LoadWorkflow2(filePath);
                case ".rtdf":
                    return LoadRDataflow(filePath);
                case ".car":
                case ".cprj":
                    // Only archive and project files use startItem; every other type ignores it.
                    return LoadItemFromCar(filePath, startItem);
                case ".rmd":
                    return LoadItemFromReportModel(filePath);
                case ".ai":
                    return LoadAiFlow(filePath);
                default:
                    // Any unlisted extension fails with a localized message naming the path.
                    throw new SchedulerException(string.Format(Localizable.Messages.UnrecognizedFileTypeP0.Text, filePath));
            }
        }

        private static object? LoadItemFromReportModel(string filePath)
        {
            // The current project archive is passed as context only when it is an IProjectContext.
            // With no project controller, or an archive of another type, null is passed.
            return UdDocument.Load(filePath, JaldaLinContext.Client.ProjectController?.GetArchive() as IProjectContext);
        }

        private static object? LoadItemFromCar(string filePath, string? startItem)
        {
            // The using block disposes the archive right after LoadFlowDocument returns, so the
            // returned document outlives the archive object.
            using (var archive = LorlaviaArchive.Create(filePath, null))
            {
                return archive.LoadFlowDocument(startItem);
            }
        }

        private static object? LoadRDataflow(string filePath)
        {
            try
            {
                var persister = new RDataflowPersister(null, false, null);
                var doc = persister.LoadXmlFromFile(filePath);
                return doc;
            }
            catch (CPObjectPersistenceException e)
            {
                // Wrapping keeps the original message and exception, so the cause stays visible to
                // whoever catches SchedulerException.
                throw new SchedulerException(e.Message, e);
            }
            catch (Transfer.TransferException e)
            {
                throw new SchedulerException(e.Message, e);

            }
        }

        private static object? LoadWorkflow(string filePath)
        {
            try
            {
                var persister = new WorkflowPersister(null, false, null);
                var doc = persister.LoadXmlFromFile(filePath);
                return doc;
            }
            catch (CPObjectPersistenceException e)
            {
                throw new SchedulerException(e.Message, e);
            }
            catch (Transfer.TransferException e)
            {
                throw new SchedulerException(e.Message, e);

            }
        }

        /// <summary>
        /// Identical to LoadWorkflow: .wfs files are read by the same WorkflowPersister as .wf
        /// files.
        /// </summary>
        private static object? LoadWorkflow2(string filePath)
        {
            try
            {
                var persister = new WorkflowPersister(null, false, null);
                var doc = persister.LoadXmlFromFile(filePath);
                return doc;
            }
            catch (CPObjectPersistenceException e)
            {
                throw new SchedulerException(e.Message, e);
            }
            catch (Transfer.TransferException e)
            {
                throw new SchedulerException(e.Message, e);
            }
        }

        /// <summary>
        /// Dataflow (.df) files. Sub-dataflow (.sf) files use SubDataflowPersister below but are
        /// otherwise handled the same way.
        /// </summary>
        private static object? LoadDataflow(string filePath)
        {
            try
            {
                var persister = new DataflowPersister(null, false, null);
                var doc = persister.LoadXmlFromFile(filePath);
                return doc;
            }
            catch (CPObjectPersistenceException e)
            {
                throw new SchedulerException(e.Message, e);
            }
            catch (Transfer.TransferException e)
            {
                throw new SchedulerException(e.Message, e);
            }
        }
        private static object? LoadsubDataflow(string filePath)
        {
            try
            {
              
                var persister = new SubDataflowPersister(null, false, null);
                var doc = persister.LoadXmlFromFile(filePath);
                return doc;
            }
            catch (CPObjectPersistenceException e)
            {
                throw new SchedulerException(e.Message, e);
            }
            catch (Transfer.TransferException e)
            {
                throw new SchedulerException(e.Message, e);
            }
        }
        
         /// <summary>
         /// Same load-and-wrap pattern as the other persister loaders, using AiDocumentPersister
         /// for .ai files.
         /// </summary>
         private static object? LoadAiFlow(string filePath)
        {
            try
            {
              
                var persister = new AiDocumentPersister(null, false, null);
                var doc = persister.LoadXmlFromFile(filePath);
                return doc;
            }
            catch (CPObjectPersistenceException e)
            {
                throw new SchedulerException(e.Message, e);
            }
            catch (Transfer.TransferException e)
            {
                throw new SchedulerException(e.Message, e);
            }
        }
    }
}
