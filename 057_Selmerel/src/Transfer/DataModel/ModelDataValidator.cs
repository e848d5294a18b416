/*
 * Checks a data model against the data in its database and reports findings both as trace items in
 * the flow context and as lines in the validation log. Validate is the entry point: it opens the
 * log, optionally verifies the model document, runs referential integrity checks when enabled,
 * then starts a DimensionDataValidator, and closes the log once it has been opened. Each validator
 * must be initialized before StartTask, which copies the database info onto the model and then
 * calls the subclass's PerformValidation. Query-based checks go through RunQueryAndWriteTrace,
 * which judges pass or fail from the scalar a query returns.
 */
using System;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;


namespace Selmerel.Transfer.DataModel
{
	public abstract class ModelDataValidator : BackgroundTaskImpBase
	{
		protected const string CountFunction = "COUNT(*)";
		protected readonly DataModelIntegrityValidationContext DataModelValidationContext;

		protected ModelDataValidator(IFlowRuntimeContext context, DataModelIntegrityValidationContext mv)
			: base(context, "Data Model Validation")
		{
			DataModelValidationContext = mv;
		}

		protected DataModelDocument Model => DataModelValidationContext.DataModel;
		protected DatabaseInfo DbInfo => DataModelValidationContext.DbInfo;
		/// <summary>
		/// A provider is obtained from DbInfo on every access rather than being stored.
		/// </summary>
		protected IDbProvider Provider => DbInfo.GetProvider();
		/// <summary>
		/// Each validator owns its own token source, so Cancel affects only this instance.
		/// </summary>
		protected readonly CancellationTokenSource CancellationTokenSource = JaldaLinContext.CreateTaskTokenSource();
		protected CancellationToken CancelToken => CancellationTokenSource.Token;
		protected override void OnInitialize()
		{
			base.OnInitialize();

			// The validation context is initialized with the flow context here; in Validate,
			// Initialize runs before StartTask, so this happens before any check.
			DataModelValidationContext.Initialize(Context);
		}

		/// <summary>
		/// Add a trace item to the Context.
		/// The trace is also passed to the validation log.
		/// </summary>
		protected void AddTrace(TraceItem item)
		{
			Context.AddTrace(item);
			DataModelValidationContext.WriteValidationLogLine(item.Severity, item.Message);
		}

		public override void StartTask()
		{
			// The model is given the validation context's database info before PerformValidation,
			// so the model and the validator work against the same DbInfo.
			Model.DbInfo = DataModelValidationContext.DbInfo;
			PerformValidation();
		}

		public void Cancel()
		{
			CancellationTokenSource.Cancel();
		}

		protected void WriteTraceItem(string message, SqlQuery sql, TraceSeverity severity, string actionName = null)
		{
			// The query is rendered to SQL text for DbInfo's database before tracing, so the trace
			// shows the statement in the form it would run.
			WriteTraceItem(message, DbInfo.GenerateSql(sql), severity, actionName);
		}

		protected void WriteTraceItem(string message, string sqlText, TraceSeverity severity, string actionName = null)
		{
			var t = new TraceItem
			{
				Message = message,
				AdditionalInfoType = AdditionalInfoType.SqlStatement,
				SqlStatement = sqlText,
				Severity = severity,
				TraceEvent = TraceEvent.ActionLog,
				ActionName = actionName
			};
			AddTrace(t);
		}

		protected void RunQueryAndWriteTrace(SqlQuery query, string successMessage, string failureMessage, string actionName,
			bool correctResultIsNull = true)
		{
			// Failures reported through this overload are always traced as Errors.
			RunQueryAndWriteTrace(query, successMessage, failureMessage, actionName, true, correctResultIsNull);
		}

		/// <summary>
		/// As above; a failing check is traced as an Error when writeFailureAsError is set, else as
		/// a Warning.
		/// </summary>
		protected void RunQueryAndWriteTrace(SqlQuery query, string successMessage, string errorOrWarningMessage, string sourceName,
			bool writeFailureAsError, bool correctResultIsNull = true)
		{
			// A null query means there is nothing to check, so nothing is traced.
			if (query == null)
			{
				return;
			}

			try
			{
				var sql = DbInfo.GenerateSql(query);
				var result = Provider.ExecuteScalar(sql, DbInfo);

				// With correctResultIsNull true (the default), a check passes when the query
				// returns null, e.g. a query for offending rows that finds none; with false, it
				// passes only when a value comes back.
				var test = correctResultIsNull ? result == null : result != null;

				if (test)
				{
					// A passing check is traced as Verbose only when the message level is All;
					// otherwise it is silent.
					if (DataModelValidationContext.IntegrityValidationTargetOptions.MessageLevel == ValidationMessageLevel.All)
					{
						WriteTraceItem(successMessage, sql, TraceSeverity.Verbose, sourceName);
					}

					return;
				}

				WriteTraceItem(errorOrWarningMessage, sql, writeFailureAsError ? TraceSeverity.Error : TraceSeverity.Warning, sourceName);
			}
			catch (Exception ex)
			{
				// Errors while generating or running the query are traced as Errors instead of
				// being thrown, so one failing check does not stop the caller.
				var ti = new TraceItem { Message = ex.Message, ErrorInfo = new ErrorInfo(ex), Severity = TraceSeverity.Error };
				AddTrace(ti);
			}
		}

		protected void RunQueryAndWriteTrace(SqlQuery query, string message, string actionName,
			bool correctResultIsNull = true)
		{
			// With five arguments this call binds to the overload whose last parameter is
			// correctResultIsNull, so failures are traced as Errors and passes use a fixed
			// message.
			RunQueryAndWriteTrace(query, "Validation check passed.", message, actionName, correctResultIsNull);
		}

		public bool VerifyDocument()
		{
			// The verifier checks the model document through the configured data model view.
			var verifier =
				new DataModel2DocumentVerifier(new FlowDocumentContext(Model))
				{ View = DataModelValidationContext.DataModelViewName };

			Model.DbInfo = DbInfo;
			verifier.Verify();

			// Warnings are traced as a header line followed by one line per message in the form
			// 'path : message', and they do not change the result.
			if (verifier.Messages.WarningMessages.Any())
			{
				AddTrace(new TraceItem(Localizable.Messages.VirtualModelVerificationWarningsFound.Text, TraceSeverity.Warning));
				verifier.Messages.WarningMessages.ForEach(item =>
				{
					AddTrace(new TraceItem(item.FullPath + " : " + item.Message, TraceSeverity.Warning));
				});
			}

			// True is returned when no errors were found; otherwise the errors are traced the same
			// way as the warnings and false is returned.
			if (verifier.Messages.ErrorCount <= 0)
			{
				return true;
			}

			AddTrace(new TraceItem(Localizable.Messages.VirtualModelVerificationErrorsFound.Text, TraceSeverity.Error));
			verifier.Messages.ErrorMessages.ForEach(item =>
			{
				AddTrace(new TraceItem(item.FullPath + " : " + item.Message, TraceSeverity.Error));
			});

			return verifier.Messages.ErrorCount == 0;
		}

		public static void Validate(IFlowRuntimeContext context, DataModelIntegrityValidationContext mv)
		{
			// The log is opened before the try block, so the finally block closes it whatever
			// happens after that point.
			mv.OpenValidationLogIfNeeded();
			try
			{
				mv.WriteValidationLogLine(TraceSeverity.Info, "Starting data model validation.");

				// The validator is disposed when the try block ends.
				using var validator = new DimensionDataValidator(context, mv);
				validator.Initialize();

				// Document verification only traces its findings; its return value is not used, so
				// validation continues even when errors are found.
				if (mv.IntegrityValidationTargetOptions.VerifyDataModel)
				{
					validator.Model.DbInfo = mv.DbInfo;
					validator.VerifyDocument();
				}

				if (mv.IntegrityValidationTargetOptions.CheckReferentialIntegrity)
				{
					// The referential integrity validator is created, initialized and run inside
					// this block and disposed at its end, before the main validator starts.
					using var refIntValidator = new ReferentialIntegrityValidator(context, mv);
					refIntValidator.Initialize();
					refIntValidator.StartTask();
				}

				validator.StartTask();

				// The completion message is written to both the context and the log directly,
				// because this static method cannot use the instance AddTrace.
				var ti = new TraceItem
				{
					Message = Localizable.Messages.DataValidationCompleted.Text,
					Severity = TraceSeverity.Info,
					TraceEvent = TraceEvent.ActionEnd
				};
				context.AddTrace(ti);
				mv.WriteValidationLogLine(ti.Severity, ti.Message);
			}
			finally
			{
				mv.CloseValidationLogIfOpen();
			}
		}
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		/// <summary>
		/// Subclasses put their checks here; StartTask calls this after setting the model's DbInfo.
		/// </summary>
		protected abstract void PerformValidation();
	}

	/// <summary> Performs Referential Integrity validations</summary>
	public class ReferentialIntegrityValidator : ModelDataValidator
	{
		/// <summary>
		/// PARENT and CHILD are the table aliases used in the orphan query and its subquery.
		/// </summary>
		private const string PARENT = "PARENT";
		private const string CHILD = "CHILD";

		public ReferentialIntegrityValidator(IFlowRuntimeContext context, DataModelIntegrityValidationContext mv) : base(context, mv)
		{
		}

		protected override void PerformValidation()
		{
			if (!DataModelValidationContext.IntegrityValidationTargetOptions.CheckReferentialIntegrity)
			{
				return;
			}

			WriteTraceItem(Localizable.Strings.StartingReferentialIntegrityValidation, string.Empty, TraceSeverity.Info);

			try
			{
				// Each model relationship is converted to a database relationship, and the
				// relationships are checked in order.
				Model.Relationships
					 .Select(item => item.CreateDbRelationship(Model))
					 .ForEach(CheckReferentialIntegrity);
			}
			catch (OperationCanceledException)
			{
				// Cancellation ends the loop and is traced as an Error; the completion message
				// below is still written.
				WriteTraceItem(Localizable.Strings.ValidationWasCancelled, string.Empty, TraceSeverity.Error);
			}

			WriteTraceItem(Localizable.Strings.CompletedReferentialIntegrityValidation, string.Empty, TraceSeverity.Info);
		}

		private void CheckReferentialIntegrity(IDbRelationship relship)
		{
			try
			{
				// The query is limited to one row because a single orphan is enough to fail the
				// relationship.
				var query = BuildOrphanChildrenQuery(relship, true);
				var sql = DbInfo.GenerateSql(query);
				if (DataModelValidationContext.IntegrityValidationTargetOptions.MessageLevel == ValidationMessageLevel.All)
				{
					WriteTraceItem(string.Format(Localizable.Strings.VerifyingReferentialIntegrityForRelationshipP0_P1, relship.ParentAlias, relship.ChildAlias), sql, TraceSeverity.Verbose);
				}

				var result = Provider.ExecuteScalar(sql, DbInfo);

				// The first selected column is a child key part that the WHERE clause keeps
				// non-NULL, so a null scalar means no orphan row was found.
				if (result != null)
				{
					var msg = string.Format(Localizable.Messages.ForRelationshipP0BetweenP1AndP2P3ContainsForeignKeyValuesForWhichThereAreNoRecordsInP2.Text,
						relship.ParentObjectName + "->" + relship.ChildObjectName, relship.ParentObjectName, relship.ParentObjectName,
						relship.ChildObjectName);
					{
						WriteTraceItem(msg, sql, TraceSeverity.Error);
					}
				}
				else
				{
					var msg = "No orphan children found for relationship " + relship.ParentObjectName + "->" +
					          relship.ChildObjectName;
					{
						WriteTraceItem(msg, string.Empty, TraceSeverity.Verbose);
					}
				}
			}
			catch (Exception ex)
			{
				var ti = new TraceItem
				{
					Message = ex.Message,
					ErrorInfo = new ErrorInfo(ex),
					Severity = TraceSeverity.Error,
					ActionName = relship.ParentObjectName + "->" + relship.ChildObjectName
				};
				AddTrace(ti);
				// After tracing, the exception is rethrown, which stops the remaining
				// relationships and skips the completion message in PerformValidation.
				throw;
			}
		}

		/// <summary>
		/// In effect this builds SELECT DISTINCT [TOP 1] child key columns FROM child CHILD WHERE
		/// each key column equals itself AND NOT EXISTS (SELECT 'x' FROM parent PARENT WHERE each
		/// parent key equals the matching child key). For example, an Orders row with CustomerId 7
		/// is returned when Customers has no row with Id 7.
		/// </summary>
		private SqlQuery BuildOrphanChildrenQuery(IRelationship relship, bool addTop1 = false)
		{
			var parentTable = Model.GetTableInfo(relship.ParentObjectName);
			var childTable = Model.GetTableInfo(relship.ChildObjectName);

			var query = new SqlQuery(new TableInfo(childTable.Name, childTable.Schema), CHILD) { Select = { Distinct = new SqlDistinct() } };

			if (addTop1)
			{
				query.Topn = new SqlTopn(1);
			}

			var parentQuery = new SqlQuery(new TableInfo(parentTable.Name, parentTable.Schema), PARENT);
			// The subquery selects only a constant because NOT EXISTS depends only on whether a
			// matching parent row exists.
			parentQuery.Select.AddConstantColumn("x");

			// Cast throws if any field of the relationship is not an IDbRelationshipField.
			foreach (var field in relship.Fields.Cast<IDbRelationshipField>())
			{
				// Child and parent element names are mapped to database column names through the
				// model.
				var childColumn = Model.GetColumnName(relship.ChildObjectName, field.ChildElementName);
				query.Select.AddColumn(childColumn);
				// A column compared with itself is not true for NULL, so child rows with a NULL key
				// part are left out, as the database does not enforce such keys.
				query.Where.AddBinaryExpression(new SqlColumn(childColumn, CHILD), new SqlColumn(childColumn, CHILD), SqlBinaryOperatorType.Equal);
				parentQuery.Where.AddBinaryExpression(
					new SqlColumn(Model.GetColumnName(relship.ParentObjectName, field.ParentElementName), PARENT),
					new SqlColumn(childColumn, CHILD),
					SqlBinaryOperatorType.Equal
				);
			}

			// NOT EXISTS over the correlated parent query keeps only child rows that no parent row
			// matches on every key field.
			var existsExpression = new SqlExists { IsNot = true, ExistsQuery = parentQuery };

			query.Where.AddExpression(existsExpression, SqlBinaryOperatorType.And);
			return query;
		}
	}
}
