/*
 * Forward engineering as a background task: BuildDiff asks the context for a diff builder tied to
 * this task and returns the schema diff it builds. Progress text, errors and completion are passed
 * on to an optional progress form, which is marked done on both error and completion.
 */
using Selmerel.Core;
using Selmerel.Transfer.DataModel.Schema;

namespace Selmerel.Transfer
{
    public class ForwardEngineeringBackgroundTask : BackgroundTask
    {
        public ForwardEngineeringBackgroundTask(ForwardEngineerContext taskInfo)
            : base("DataModelForwardEngineer", "Forward Engineer", taskInfo)
        {
            Context = taskInfo;
        }

        public IShowProgressForm? ProgressForm { get; init; }

        private ForwardEngineerContext Context { get; }

        public DbSchemaDiff BuildDiff()
        {
            var builder = Context.CreateDiffBuilder(this);
            return builder.Build();
        }

        protected override void OnProgress()
        {
            base.OnProgress();

            if (!string.IsNullOrWhiteSpace(ProgressMessage))
            {
                ProgressForm?.SetLoadingText(ProgressMessage);
            }
        }
        protected override void OnError(UnhandledErrorEventArgs args)
        {
            base.OnError(args);

            ProgressForm?.SetDone();
        }
        protected override void OnCompleted()
        {
            base.OnCompleted();

            ProgressForm?.SetDone();
        }
    }
}
