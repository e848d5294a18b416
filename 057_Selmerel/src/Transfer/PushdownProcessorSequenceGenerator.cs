/*
 * Pushes a sequence generator down by replacing its NextVal output with the next-value expression
 * of a database sequence. That sequence is named after the step and job, created in the before
 * statements and dropped in the after statements. For a persisted sequence, an update record is
 * also added that carries SQL reading the database sequence. The step can be pushed as part of the
 * chain through Pushdown, or detached through PushdownDetached, which hands the expression back to
 * its caller. CanPushdown accepts it only when exactly one DatabaseDest follows and CurVal is not
 * mapped.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	[PushdownProcessor("SeqGenerator")]
	internal class PushdownProcessorSequenceGenerator : PushdownSingleProcessorBase
	{
		private readonly DataflowItemDataSequenceGenerator Sequence;

		public PushdownProcessorSequenceGenerator(DataflowChainItemBase chainItem, PushdownContext context, bool isDetached) : base(chainItem, context, isDetached)
		{
			Sequence = (DataflowItemDataSequenceGenerator)chainItem.Action.ItemData;
		}

		public override bool CanPushdownDetached => true;

		public override bool CanPushdown
		{
			get
			{
				// Zero following set processors fail here as well as several, and the single one
				// must use the DatabaseDest template.
				if (ChainItem.FollowingSetProcessors.Count != 1 || ChainItem.FollowingSetProcessors[0].Action.ActionTemplateName != "DatabaseDest")
				{
					// This is because the sequence generator sequence is created every time pushdown is performed. Hence, if there are more than one DB destinations connected
					// to a single sequence generator, every DB destination will have a different csv if this restriction is removed in the future.
					Messages.Add(Selmerel.Localization.Localizable.Messages.OnlySequenceGeneratorsPrecedingADatabaseDestinationCanBePushedDown.Text);
					return false;
				}

				var curValColumn = Sequence.Name + ".CurVal";
				// Only NextVal gets a SQL replacement, so a mapped CurVal output blocks pushdown.
				if (PdActionInfo.MapsBySource.ContainsKey(curValColumn))
				{
					Messages.Add(Selmerel.Localization.Localizable.Messages.CurValOutputIsNotSupportedInPushdownMode.Text);
					return false;
				}
				return true;
			}
		}

		protected override bool Pushdown()
		{
			var nextVal = Sequence.Name + ".NextVal";
			// The job id is appended with no separator, e.g. step "Seq1" with job id 42 gives
			// "Seq142".
			var sequenceName = $"{ChainItem.Name}{Context.JobId}";
			BuildCreateAndDropSequenceCommands(sequenceName);
			var sql = GetNextValueSql(sequenceName);
			PdActionInfo.AddDirectToDestAndDeleteMap(nextVal, sql);
			RemoveAction(ChainItem.Name);
			return true;
		}

		protected override SqlExpression PushdownDetached(SqlExpression[] args)
		{
			var sequenceName = $"{ChainItem.Name}{Context.JobId}";
			// In detached mode the create and drop commands are added only on the first call, so
			// later calls reuse the same sequence. Each call still returns a next-value
			// expression.
			if (IsDetached && PushdownCallCount == 0)
			{
				BuildCreateAndDropSequenceCommands(sequenceName);
			}
			return GetNextValueSql(sequenceName);
		}

		private SqlSequenceNextValue GetNextValueSql(string sequenceName)
		{
			return new SqlSequenceNextValue
			{
				Name = new SqlObject { Database = DbInfo.Database, Name = sequenceName, Schema = DbInfo.Schema }
			};
		}

		private void BuildCreateAndDropSequenceCommands(string sequenceName)
		{
			// A DbSequenceObject starts at the configured start number, and any other type starts
			// at the persisted sequence's current value. This name has no Database, unlike the one
			// built by GetNextValueSql.
			var createSql = new SqlCreateSequence
			{
				Name = new SqlObject { Schema = DbInfo.Schema, Name = sequenceName },
				StartWith = Sequence.SequenceType == SequenceType.DbSequenceObject ? Sequence.StartNumber : Sequence.GetPersistedSequence().CurrentValue,
				IncrementBy = Sequence.Step,
			};

			var dropSql = new SqlDropSequence { Name = createSql.Name };

			PdActionInfo.BeforeStatements.Add(string.Format(Strings.CreatingDatabaseSequenceP0, createSql.Name), createSql);
			PdActionInfo.AfterStatements.Add(string.Format(Strings.DroppingDatabaseSequenceP0, dropSql.Name), dropSql);
			CreatePersistedSequenceUpdateCommands(createSql);
		}

		private void CreatePersistedSequenceUpdateCommands(SqlCreateSequence createSeq)
		{
			// Only persisted sequences get an update record, and other types add nothing here.
			if (Sequence.SequenceType == SequenceType.Persisted)
			{
				var seq = Sequence.GetPersistedSequence();
				var update = new PushdownPersistedSequenceUpdate
				{
					PersistedSequenceDbInfo = seq.DbInfo,
					PersistedSequence = seq.Name,
					DatabaseSequence = new TableInfo(createSeq.Name.Database, createSeq.Name.Schema, createSeq.Name.Name, createSeq.Name.Server)
				};

				// The SELECT yields the sequence's next value minus one, e.g. 101 gives 100.
				var sqlBinaryOp = new SqlBinaryOperator
				{
					Left = GetNextValueSql(createSeq.Name.Name),
					Right = new SqlConstant { Value = 1, DataType = DataType.Integer },
					Operator = SqlBinaryOperatorType.Minus,
				};

				var sqlQuery = new SqlQuery();
				sqlQuery.Select.SelectItems.Add(new SqlSelectItemExpression(sqlBinaryOp));
				// The SQL text comes from DbInfo's code generator, so it follows that database's
				// dialect.
				var provider = DbInfo.CreateSqlCodeGenerator(sqlQuery);
				update.NextValueSql = provider.GenerateSql();

				PdActionInfo.Sequences.Add(update);
			}
		}
	}
}
