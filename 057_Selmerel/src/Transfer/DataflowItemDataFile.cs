/*
 * Holds the settings of a file system step: the kind of task, source and destination paths,
 * whether to overwrite, and whether finding no source files is an error. Verify first checks that
 * a non-cloud source path is permitted and then runs the base checks. The meta comes from
 * FileActions.BuildMeta, and each record is run by a FileSingleProcessor.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    [FlowTemplateName("DfFileSystemAction")]
    public class DataflowItemDataFile : DataflowItemDataTaskBase, IFlowItemDataFileSystem
    {
        public FileTaskType FileTaskType { get; set; }

        [Parameterize(14)]
        public FilePath SourcePath { get; set; } = new FilePath();

		[Parameterize(16)]
        public FilePath DestinationPath { get; set; } = new FilePath();

        [Parameterize(18)]
        public bool OverwriteDestination { get; set; }
        
        public bool ErrorIfNoSourceFilesFound{ get; set; }

        #region FilePaths


        public override IEnumerable<FilePath> FilePaths =>
            base.FilePaths.Concat(new[] {SourcePath, DestinationPath});
        #endregion

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            VerifyLocalFileAccess(verifier);
            base.Verify(name, verifier);
        }

        protected override MetaObject BuildMetaWithDefaults()
        {
            return this.BuildMeta();
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new FileSingleProcessor(context, this);
        }

        /// <summary>
        /// The error is added only when local files are disallowed and the source path is not a
        /// cloud path; it is keyed by the step's Name.
        /// </summary>
        private void VerifyLocalFileAccess(FlowDocumentVerifier verifier)
        {
            if (!JaldaLinContext.AllowLocalFiles && !CloudPath.IsCloudPath(SourcePath.Path))
            {
                verifier.AddError(Name, Localizable.Strings.LocalFileAccessNotAllowed);
            }
        }
    }
}
