/*
 * Holds the settings of a run-program step: program and startup directory paths, parameter and
 * run-as text, the exit code that counts as success, a password, output-trace flags and a timeout.
 * CreateProcessor refuses to build a processor in a cloud deployment and throws a
 * TransferException that carries the step's Name. Otherwise each record is run by a
 * RunProgramSingleProcessor.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    [FlowTemplateName("DfRunProgram")]
    public class DataflowItemDataRunProgram : DataflowItemDataTaskBase, IFlowItemDataRunProgram
    {
        [Parameterize(12, SupportsInterpolation = true)]
        public FilePath ProgramName { get; set; }

        [Parameterize(14, SupportsInterpolation = true)]
        public FilePath StartupDirectory { get; set; }

        [Parameterize(16, SupportsInterpolation = true)]
        public string Parameters { get; set; }

        [Parameterize(18, SupportsInterpolation = true)]
        public string RunAs { get; set; }

        /// <summary>
        /// RunProgramSingleProcessor compares this value with the process exit code to set Success;
        /// left at its default, exit code 0 counts as success.
        /// </summary>
        public int SuccessValue { get; set; }

        public EncryptedString Password { get; set; }

        public bool WaitForJobToFinish { get; set; }

        public bool FailIfUnsuccessful { get; set; }

        public bool WriteErrorOutputToTrace { get; set; }

        public bool WriteStandardOutputToTrace { get; set; }

        public int Timeout { get; set; }

        #region FilePaths


        public override IEnumerable<FilePath> FilePaths =>
            base.FilePaths.Concat(new[] { ProgramName, StartupDirectory});
        #endregion

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            if (JaldaLinContext.IsCloudDeployment)
            {
                throw new TransferException(Localizable.Messages.RunProgramActionIsNotSupportedInCloudDeployment.Text, Name);
            }
            
            return new RunProgramSingleProcessor(context, this);
        }

        protected override MetaObject BuildMetaWithDefaults()
        {
            return this.BuildMeta();
        }
    }
}
