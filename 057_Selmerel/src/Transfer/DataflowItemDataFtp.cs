/*
 * Holds the settings of an FTP step: the action, local and remote paths, connection details, a new
 * file name and whether to leave the connection open. The meta comes from FtpActions.BuildMeta,
 * and each record is run by an FtpSingleProcessor.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    [FlowTemplateName("DfFtpTask")]
    public class DataflowItemDataFtp : DataflowItemDataTaskBase, IFlowItemDataFtp
    {
        [Parameterize(11)]
        public FtpFileAction FileAction { get; set; }

		[Parameterize("LocalFile")]
        public FilePath LocalPath { get; set; } = new FilePath();
		
		[Parameterize("RemoteFile")]
        public FilePath RemotePath { get; set; } = new FilePath();

		[ParameterContainer(9)]
        public FtpConnectInfo Connection { get; set; } = new FtpConnectInfo();

		[Parameterize(18)]
        public string NewFileName { get; set; }
		
		[Parameterize(23)]
        public bool LeaveConnectionOpen { get; set; }


        #region FilePaths


        /// <summary>
        /// Only LocalPath is added to the base list, so anything that walks FilePaths does not see
        /// RemotePath.
        /// </summary>
        public override IEnumerable<FilePath> FilePaths =>
            base.FilePaths.Concat(new[] {LocalPath});
        #endregion

        protected override MetaObject BuildMetaWithDefaults()
        {
            return this.BuildMeta();
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new FtpSingleProcessor(context, this);
        }
    }
}
