/*
 * Holds three pipeline tuning numbers, each with a default and a display name for property
 * editors. The setters accept any value; only Verify checks them. Verify adds one
 * VerificationError to the context for each number that is zero or negative.
 */
using Selmerel.DataContracts;
using System.ComponentModel;
using System.Xml.Serialization;
using Selmerel.Localization;

using Newtonsoft.Json.Linq;

namespace Selmerel.Core
{
    [Serializable]
    public class ApplicationConfigurationSetting : IVerifiable
    {
        private int _NumberOfConcurrentProcesses = 5;
        private int _PipelineQueueSize = 100;
        /// <summary>
        /// Computed per instance at construction, e.g. 8 logical processors give a default of 9
        /// threads.
        /// </summary>
        private int _PipelineThreadCount = Environment.ProcessorCount + 1;

        /// <summary>
        /// Passed as the second VerificationError argument so a caller can tell which of the three
        /// checks failed.
        /// </summary>
        private const string STR_ZeroThreadCount = "ZeroThreadCount";
        private const string STR_ZeroQueueSize = "ZeroQueueSize";
        private const string STR_ZeroProcessCount = "ZeroProcessCount";

        [DisplayName("Pipeline Thread Count")]
        public int PipelineThreadCount
        {
            get
            {
                return _PipelineThreadCount;
            }
            set
            {
                _PipelineThreadCount = value;
            }
        }

        [DisplayName("Pipeline Queue Size")]
        public int PipelineQueueSize
        {
            get
            {
                return _PipelineQueueSize;
            }
            set
            {
                _PipelineQueueSize = value;
            }
        }

        [DisplayName("Number of Concurrent Processes")]
        public int NumberOfConcurrentProcesses
        {
            get
            {
                return _NumberOfConcurrentProcesses;
            }
            set
            {
                _NumberOfConcurrentProcesses = value;
            }
        }

        /// <summary>
        /// Never throws and never stops early: the checks are independent, so one call can report
        /// all three problems. Nothing is removed from context.Messages, so repeated calls add
        /// repeated messages.
        /// </summary>
        public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (_PipelineThreadCount <= 0)
            {
                context.Messages.Add(new VerificationError(Localizable.Messages.YouMustEnterAValidThreadCount_PreferedValueIs5.Text, STR_ZeroThreadCount));
            }

            if (_PipelineQueueSize <= 0)
            {
                context.Messages.Add(new VerificationError(Localizable.Messages.YouMustEnterAValidPipelineSize_PreferedValueIs1000.Text, STR_ZeroQueueSize));
            }

            if (_NumberOfConcurrentProcesses <= 0)
            {
                context.Messages.Add(new VerificationError(Localizable.Messages.YouMustEnterAValidConcurrentProcessCount_PreferedValueIs5.Text, STR_ZeroProcessCount));
            }
        }        
    }
}
