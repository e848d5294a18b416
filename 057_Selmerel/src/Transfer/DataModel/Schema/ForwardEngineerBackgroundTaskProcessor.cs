/*
 * Generates or applies the schema changes that forward engineering derives from a
 * ForwardEngineerContext. A processor is built from a context that is either deserialized from
 * workflow task XML or passed in directly; the constructor initializes that context and copies its
 * settings into ForwardEngineeringOptions. StartTask chooses the action. The context's diff
 * builder compares source and target, SchemaGenerator turns the diff into SQL commands, and the
 * commands are then either written to a script file or run against the target database over one
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.DataModel.Schema
{
    public class ForwardEngineerBackgroundTaskProcessor : DataModelBackgroundTask
    {
        private readonly ForwardEngineeringOptions _options;
        private readonly ForwardEngineerContext _feContext;

        public ForwardEngineerBackgroundTaskProcessor(IFlowRuntimeContext context,
            WorkflowItemDataRunBackgroundTask itemData)
            : base(context, "Forward Engineering")
        {
            // The task settings arrive as XML and are deserialized into the context.
            _feContext = itemData.TaskInfo.XmlToClassObject<ForwardEngineerContext>();
            _options = new ForwardEngineeringOptions(_feContext, context);
            InitializeContextAndOptions(context);
        }

        public ForwardEngineerBackgroundTaskProcessor(IFlowRuntimeContext context, ForwardEngineerContext feContext)
            : base(context, "Forward Engineering")
        {
            _feContext = feContext;
            _options = new ForwardEngineeringOptions(_feContext, context);
            InitializeContextAndOptions(context);
        }

        private void InitializeContextAndOptions(IFlowRuntimeContext context)
        {
            // The context is initialized first because it resolves the target database info that
            // the options read below.
            _feContext.Initialize(context);

            _options.TraceWriter = Context.TraceWriter;

            _options.SourceDbInfo = _feContext.DbInfo;
            // When there is no separate target info, the source database is also used as the
            // target.
            _options.TargetDbInfo = _feContext.TargetDbInfo ?? _feContext.DbInfo;
            _options.OutputFilePath = _feContext.ForwardEngineerTargetOptions.OutputScriptFilePath?.UncPath;
            _options.GenerateIndexes = _feContext.ForwardEngineerTargetOptions.GenerateIndexes;
            _options.GenerateForeignKeys = _feContext.ForwardEngineerTargetOptions.GenerateForeignKeys;
            _options.Names = _feContext.GetEntities().ToArray();
            _options.GeneratePrimaryKeys = _feContext.ForwardEngineerTargetOptions.GeneratePrimaryKeys;
            _options.SourceCompareType = _feContext.SourceCompareType;
            _options.TargetCompareType = _feContext.TargetCompareType;
            _options.TargetModelFilePath = _feContext.ForwardEngineerTargetOptions.TargetDataModelFilePath?.UncPath;
            _options.DataModelViewName = _feContext.DataModelViewName;
            _options.TableNames = _feContext.TableNames;
            // Entity names come from a comma-separated string with empty entries dropped and
            // spaces trimmed; e.g. ' A, B,,C ' gives A, B and C, and a blank string gives none.
            _options.Names = string.IsNullOrWhiteSpace(_feContext.EntityNames) ? Array.Empty<string>() :
                _feContext.EntityNames.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            _options.UseTransaction = _feContext.ForwardEngineerTargetOptions.UseTransaction
                                      && _feContext.ForwardEngineerTargetOptions.Action != ForwardEngineerAction.ApplyToDatabase;
            // Drop statements are generated only for the DropAndCreate output type.
            _options.GenerateDropStatements = _feContext.ForwardEngineerTargetOptions.OutputType ==
				ForwardEngineerOutputType.DropAndCreate;
        }

        public override string Description => "Forward Engineer";

        /// <summary>
        /// Each call builds a new diff, so BuildSync and WriteDiff do not share one.
        /// </summary>
        private DbSchemaDiff BuildDiff()
        {
            var diffBuilder = _feContext.CreateDiffBuilder(this);
            return diffBuilder.Build();
        }

        private IEnumerable<SqlSchemaCommand> BuildSync()
        {
            var diff = BuildDiff();
            var sg = new SchemaGenerator(diff);
            return sg.Build();
        }

        public void WriteDiff(string filePath)
        {
            var diff = BuildDiff();
            XmlConverter.ClassObjectToXmlFile(diff, filePath);
        }

        private void WriteSyncSql()
        {
            // Cast throws if any generated command is not a SqlCommandWithDescription.
            var sql = BuildSync().Cast<SqlCommandWithDescription>().ToList();
            SqlCommandWithDescription.WriteStatementsToFile(_options.OutputFilePath, sql, _feContext.Description!, _options.TargetDbInfo);
            RaiseProgressEvent(string.Format(Localizable.Strings.TheScriptHasBeenCreatedAndWrittenToTheP0P1, "file://", _options.OutputFilePath), true, TraceSeverity.Info);
        }

        private void ApplySyncToTarget()
        {
            try
            {
                var di = _options.TargetDbInfo;
                // Without target database info the sync stops here; the catch below traces the
                // message and rethrows.
                if (di == null)
                {
                    throw new TransferException(Localizable.Messages.DatabaseIsNotProvided.Text);
                }

                var provider = di.GetProvider();

                // All commands are generated before the connection is opened, so a failure while
                // building the diff leaves no connection open.
                var commands = BuildSync().ToList();
                using var dbc = di.CreateAndOpenConnection();

                // A transaction is used only when the option is set and the provider supports DDL
                // transactions; otherwise the commands run with no transaction.
                var useTran = _options.UseTransaction && provider.SupportsDDLTransactions;
                var dbTran = useTran ? provider.BeginTransaction(dbc, "SchemaSync") : null;

                foreach (var command in commands)
                {
                    // Commands run in the order they were generated, and the first one that throws
                    // ends the loop and passes control to the catch.
                    command.Run(di!, _options.TraceWriter, dbc, dbTran);
                }

                // The commit happens only after every command has run.
                if (dbTran != null)
                {
                    provider.CommitTransaction(dbTran, "SchemaSync");
                }
                RaiseProgressEvent(Localizable.Strings.SynchronizationCompleted);
            }
            catch (Exception ex)
            {
                // A failure is reported as the error text and then a failure message, and is
                // rethrown so the caller also sees it.
                RaiseProgressEvent(ex.Message, true, TraceSeverity.Error);
                RaiseProgressEvent(Localizable.Strings.SynchronizationFailed);
                throw;
            }
        }

        public override void StartTask()
        {
            // Actions other than these two do nothing.
            switch (_feContext.ForwardEngineerTargetOptions.Action)
            {
                case ForwardEngineerAction.WriteToScriptFile:
                    WriteSyncSql();
                    break;
                case ForwardEngineerAction.ApplyToDatabase:
                    ApplySyncToTarget();
                    break;
                default:
                    break;
            }
        }

        public enum StartCommandType
        {
            WriteSynSql,
            ApplySyncSql
        }
    }
}
