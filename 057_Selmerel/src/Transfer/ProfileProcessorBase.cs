/*
 * Base for dataflow processors that stream mapped records into a TransferLogWriter file. The
 * constructor fixes the output path, and OnInitialize creates and initializes the writer through
 * the subclass's CreateWriter. Process(task) then hands each mapped object to the subclass, and
 * close, reset and terminate close the writer. In preview mode no writer is created, and records
 * are only reported as completed. Exceptions during processing, close and terminate are raised
 * through RaiseUnhandledException rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Log;
using static System.String;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    internal abstract class ProfileProcessorBase : AsyncProcessorBase, IAsyncSetProcessor
    {
        protected ProfileProcessorBase(DataflowRuntimeContext context, string name, DataflowItemDataProfileBase profile)
            : base(name)
        {
            referencedIndex = -1;
            Context = context;
            FilePath = profile.FilePath.UncPath;

            // If AppendDateTimeToFileName is true then create a new filename with the information of DateTime being appended in the FilePath
            if (profile.AppendDateTimeToFileName)
            {
                var fileName = Selmerel.Core.FilePath.GetFileNameWithoutExtension(FilePath);
                // The name becomes the base name, an underscore, the monitoring id (empty when
                // there is no context or monitoring info), an underscore, and a yyyyMMddHHmmssffff
                // timestamp. The .prof extension then replaces the original one, so profile.csv
                // with id 42 becomes profile_42_<timestamp>.prof.
                fileName = fileName + "_" + context?.MonitoringInfo?.Id + "_" + $"{DateTime.Now:yyyyMMddHHmmssffff}";
                fileName += ".prof";
                // Cloud paths are joined with CloudPath and others with the FilePath helpers,
                // keeping the original directory.
                FilePath = CloudPath.IsCloudPath(FilePath) ? 
                    CloudPath.Join(CloudPath.GetDirectoryName(FilePath), fileName) : 
                    Selmerel.Core.FilePath.Combine(Selmerel.Core.FilePath.GetDirectoryName(FilePath, true), fileName);
            }

            IsPreviewing = context.IsPreviewing;
        }

        protected int referencedIndex = -1;

        /// <summary>
        /// Sets only the name and the path, so Context stays null and IsPreviewing stays false.
        /// </summary>
        internal ProfileProcessorBase(string name, string filePath)
            : base(name)
        {
            FilePath = filePath;
        }

        protected string FilePath { get; set; }

        protected TransferLogWriter Writer { get; set; }

        protected bool IsPreviewing { get; set; }


        protected override void OnInitialize()
        {
            // Skipping here leaves Writer null for the whole run, which is why every later use is
            // preview-guarded or null-conditional.
            if (IsPreviewing)
                return;

            base.OnInitialize();

            Writer = CreateWriter();
            // Writer errors surface as this processor's unhandled-exception event.
            Writer.UnhandledException += (_, info) => RaiseUnhandledException(info);

            Writer.Initialize();
        }


        protected override void OnReset()
        {
            Writer?.Close();
        }

        protected override void OnClose()
        {
            try
            {
                if (IsPreviewing)
                    return;

                if (Context != null && FilePath != null && !string.IsNullOrEmpty(FilePath))
                {
                    // The trace label depends on the writer's profile type; with no writer, it
                    // reads as a data profile.
                    var fileType = Writer != null && Writer.SettingInfo.PofileType == ProfileType.RecordLog
                        ? "Record level log "
                        : "Data Profile ";

                    var phrases = Strings.writtenTo;

                    Context.AddTrace($"{fileType} {phrases}   {Selmerel.Core.FilePath.ToClientTrace(Context.Host, FilePath)}\r\n", TraceSeverity.Info);
                }

                Writer?.Close();
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }
        }

        protected override void OnTerminate()
        {
            try
            {
                base.OnTerminate();
                Writer?.Close();
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }
        }

        protected abstract TransferLogWriter CreateWriter();

        protected abstract void Process(IDataObject obj);

        public void Process(IDataflowTask task)
        {
            try
            {
                if (IsTerminating)
                    return;

                // In preview no writer exists, so the object is skipped but still reported as
                // completed.
                if (!IsPreviewing)
                    Process(task.Mapped);

                RaiseTaskCompleted(task.Mapped, false);
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }
    }
}
