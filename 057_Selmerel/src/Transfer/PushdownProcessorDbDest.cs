/*
 * Turns a database destination action into SQL statements that run inside the database, instead of
 * writing rows one at a time. CanPushdown checks whether the action is eligible and adds a message
 * in Messages for each reason it is not. PerformPushdown validates the document's map paths,
 * builds the map groups and marks the item data as pushed down. It then builds either a single
 * insert or one statement per set write port, and finally calls Document.Update on the action.
 * Each per-port builder sets InboundNode before it builds, and appends its statements to
 * DmlStatements in port order.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;
using System.Linq;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
	[PushdownProcessor("DatabaseDest")]
	class PushdownProcessorDbDest : PushdownSyncProcessorBase
	{
		/// <summary>
		/// Cast once in the constructor; it is the same item data that TableInfo and
		/// PerformPushdown cast again from ChainItem.Action.
		/// </summary>
		private readonly DataflowItemDataDestinationDatabase Dest;
		/// <summary>
		/// Filled by PerformPushdown and read only by the per-port loop, which indexes it in step
		/// with the set write ports.
		/// </summary>
		private MapGroup[] MapGroups;

		public PushdownProcessorDbDest(DataflowChainItemBase chainItem, PushdownContext context)
			: base(chainItem, context)
		{
			Dest = (DataflowItemDataDestinationDatabase)chainItem.Action.ItemData;
		}

		protected override TableInfo TableInfo => ((DataflowItemDataDestinationDatabase)ChainItem.Action.ItemData).DbWriterOptions.TableInfo;

		public override bool CanPushdown
		{
			get
			{
				// Checks run in order, and the first blocking condition adds exactly one message
				// and returns false.
				if (!base.CanPushdown)
				{
					return false;
				}

				if (Dest.DbWriterOptions.DbInfo.GetProvider().PushdownInfo == DbProviderPushdownInfo.Null)
				{
					Messages.Add(Selmerel.Localization.Localizable.Messages.PushdownIsNotSupportedForDataProviderP0.Text.FormatWith(DbInfo.DataProvider));
					return false;
				}

				if (Dest.PortType == WritePortType.Single)
				{
					Messages.Add(Selmerel.Localization.Localizable.Messages.PushdownIsNotPermittedOnSinglePortDestination.Text);
					return false;
				}

				// Any processor that follows the destination, whether set, single or scoped,
				// blocks pushdown.
				if (ChainItem.FollowingSetProcessors.Count > 0
				    || ChainItem.FollowingSingleProcessors.Count > 0
				    || ChainItem.FollowingScopedProcessors.Count > 0)
				{
					Messages.Add(Selmerel.Localization.Localizable.Messages.DatabaseDestinationWithOutboundMapsCannotBePushedDown.Text);
					return false;
				}

				if (ChainItem.PrecedingSetProcessors.Count > 1)
				{
					var predecessors = ChainItem.PrecedingSetProcessors.Select(item => item.Name).ToDelimitedString(",");
					// Predecessor names are comma-joined, so predecessors A and B appear as "A,B".
					Messages.Add(Selmerel.Localization.Localizable.Messages.OnlyDatabaseDestinationsDependentOnASingleSetProcessorsourceCanBePushedDown_P0DependsOnP1.Text.FormatWith(ChainItem.Name, predecessors));
					return false;
				}

				// These four writer options never block pushdown; each only adds a warning, and
				// the getter still returns true.
				if (Dest.DbWriterOptions.CheckForNulls)
				{
					Messages.Add(Selmerel.Localization.Localizable.Messages.ActionP0OptionCheckForNullValuesIsIgnoredForPushdownRun.Text.FormatWith(ChainItem.Name));
				}

				if (Dest.DbWriterOptions.CheckFieldLengths)
				{
					Messages.Add(Selmerel.Localization.Localizable.Messages.ActionP0OptionCheckFieldLengthsIsIgnoredForPushdownRun.Text.FormatWith(ChainItem.Name));
				}

				if (Dest.DbWriterOptions.WriteNullNumericValuesAsZeros)
				{
					Messages.Add(Selmerel.Localization.Localizable.Messages.ActionP0OptionWriteNullNumericValuesAsZerosIsIgnoredForPushdownRun.Text.FormatWith(ChainItem.Name));
				}

				if (Dest.DbWriterOptions.WriteNullStringAsEmptyString)
				{
					Messages.Add(Selmerel.Localization.Localizable.Messages.ActionP0OptionWriteNullStringAsZeroLengthIsIgnoredForPushdownRun.Text.FormatWith(ChainItem.Name));
				}

				return true;
			}
		}

		protected override bool PerformPushdown()
		{
			// Runs before GetMapGroups so every map has a validated StartPath and EndPath.
			UpdateMaps();
			var dataflowVerifier = new DataflowVerifier(ChainItem) { IsPushdown = true };
			var verificationMessages = new VerificationMessageList();
			MapGroups = Dest.GetMapGroups(dataflowVerifier, verificationMessages);

			var tableInfo = TableInfo;
			// Falls back to the connection's database only when the table has none.
			tableInfo.Database ??= Dest.DbWriterOptions.DbInfo.Database;

			var action = ChainItem.Action;

			var dataItem = (DataflowItemDataDestinationDatabase)action.ItemData;
			dataItem.IsPushdown = true;
			dataItem.PushdownExecutionInfo.DbInfo = DbInfo;

			var dbLayout = (DbLayout)dataItem.Layout;
			// The layout receives a new DbWriterOptions built from the item's own options.
			dbLayout.WriterOptions =
				new DbWriterOptions(dataItem.DbWriterOptions);

			var executionPdInfo = dataItem.PushdownExecutionInfo;

			// A single-port destination gets one insert plus the preceding source's before/after
			// statements, sequences and incremental files; any other port type is built per port.
			if (Dest.PortType == WritePortType.Single)
			{
				var precedingPDInfo = PrecedingSource.GetPushdownInfo();

				BuildInsert(executionPdInfo);
				CopyPrecedingPushdownStatements(executionPdInfo, precedingPDInfo);
			}
			else
			{
				PerformPushdownMultiPort(executionPdInfo);
			}

			Document.Update(action);
			return true;
		}

		private void PerformPushdownMultiPort(PushdownExecutionInfo executionPdInfo)
        {
            // The ports are the flags set in WritePorts, in the order GetOnFlags yields them.
            var ports = Dest.WritePorts.GetOnFlags(Dest.WritePorts).ToArray();
            for (int i = 0; i < ports.Length; i++)
            {
	            // The i-th map group is paired with the i-th port; a group without an anchor
	            // produces no statement for that port.
	            var map = MapGroups[i];
	            if (map.Anchor == null) continue;

                string actionName = map.Anchor.NonDefaultTopMetaName;

                // The anchor's top meta name selects the preceding set processor with that name,
                // and its pushed-down source supplies the statements merged below.
                var source = ChainItem.PrecedingSetProcessors.FirstOrDefault(item => item.Name == actionName)?.Action;
                var anchorSource = Context.PushdownSource(source);

                PerformPushdownMultiPort(executionPdInfo, ports[i]);
                // The anchor source's action is removed once its port statement has been built.
                RemoveAction(anchorSource.Name);

                var pushdownInfo = anchorSource.GetPushdownInfo();
                executionPdInfo.BeforeStatements.AddRange(pushdownInfo.BeforeStatements);
                executionPdInfo.AfterStatements.AddRange(pushdownInfo.AfterStatements);
                executionPdInfo.Sequences.AddRange(pushdownInfo.Sequences);
                executionPdInfo.IncrementalFiles.AddRange(pushdownInfo.IncrementalFiles);
            }
        }

        private void UpdateMaps()
        {
            // Paths are built from the raw Start and End text only when missing, but both are
            // validated against the document's meta on every call.
            foreach (var map in Document.Maps)
            {
                map.EndPath ??= new ObjectPath(map.End);
                map.EndPath.Validate(Document.MapEndMeta, "Document");

                map.StartPath ??= new ObjectPath(map.Start);
                map.StartPath.Validate(Document.MapStartMeta, "Document");
            }
        }

		private void PerformPushdownMultiPort(PushdownExecutionInfo executionPdInfo, WritePorts port)
		{
			// Both values are reset before each port, so neither the inbound node nor the key list
			// carries over from the previous port.
			InboundNode = null;

			MatchingKeys = Dest.DbWriterOptions.KeyFields.ToArray();

			// Any port other than these four adds nothing.
			switch (port)
			{
				case WritePorts.Insert:
					BuildInsert(executionPdInfo);
					break;

				case WritePorts.Delete:
					BuildDelete(executionPdInfo);
					break;

				case WritePorts.Update:
					BuildUpdate(executionPdInfo);
					break;

				case WritePorts.Upsert:
					BuildUpsert(executionPdInfo);
					break;
			}
		}

		private void BuildUpsert(PushdownExecutionInfo executionPdInfo)
		{
			InboundNode = "Input_Upsert";

			// With merge, one statement is emitted; otherwise an update of every non-key field
			// comes first and is followed by an insert.
			if (Provider.PushdownInfo.UseMergeForUpsert)
			{
				var merge = BuildMerge(SourcePdInfo, false);
				executionPdInfo.DmlStatements.Add(Selmerel.Localization.Localizable.Strings.UpsertingMergingDataInP0.FormatWith(TableInfo.FullName), merge);
			}
			else
			{
				var update = BuildSyncUpdate(field => !MatchingKeys.Contains(field.Name));
				executionPdInfo.DmlStatements.Add(Selmerel.Localization.Localizable.Strings.UpdatingDataInP0.FormatWith(TableInfo.FullName), update);

				var insert =
					BuildSyncInsert(field => !field.IsSystemGenerated || Dest.DbWriterOptions.PreserveSystemGeneratedIds);
				executionPdInfo.DmlStatements.Add(Selmerel.Localization.Localizable.Strings.InsertingDataInP0.FormatWith(TableInfo.FullName), insert);
			}
		}

		private void BuildUpdate(PushdownExecutionInfo executionPdInfo)
		{
			// A negative index means the port is unused, so no statement is added.
			if (Dest.UpdateIndex < 0) return;

			InboundNode = "Input_Update";

			// Maps are keyed by their full end path; for chain item "Dest1" and field "Price", the
			// filter needs the end "Dest1.Input_Update.Price".
			var maps = Document.Maps.GetAllIncomingForEndPathStartingWith($"{ChainItem.Name}.Input_Update")
				.ToDictionary(map => map.End, map => map);

			// Only updateable, non-key fields that have an incoming map take part in the update.
			bool filter(DbLayoutField field) =>
				!Dest.DbWriterOptions.KeyFields.Contains(field.Name) && field.IsUpdateable &&
				maps.ContainsKey($"{ChainItem.Name}.{InboundNode}.{field.Name}");

			SqlBase statement = !Provider.PushdownInfo.UseMergeForUpdate
				? BuildSyncUpdate(filter)
				: BuildMerge(SourcePdInfo, true, filter);

			executionPdInfo.DmlStatements.Add(Selmerel.Localization.Localizable.Strings.UpdatingDataInP0.FormatWith(TableInfo.FullName), statement);
		}

		private void BuildDelete(PushdownExecutionInfo executionPdInfo)
		{
			if (Dest.DeleteIndex < 0) return;

			InboundNode = "Input_Delete";

			executionPdInfo.DmlStatements.Add(Selmerel.Localization.Localizable.Strings.DeletingDataFromP0.FormatWith(TableInfo.FullName), BuildDelete(TableInfo));
		}

		private void BuildInsert(PushdownExecutionInfo executionPdInfo)
		{
			// Returns without an insert when there is no insert port, except on single-port
			// destinations, which always insert.
			if (Dest.InsertIndex < 0 && Dest.PortType != WritePortType.Single)
			{
				return;
			}

			// The database falls back to the connection's database only when unset, as in
			// PerformPushdown.
			TableInfo.Database ??= Dest.DbWriterOptions.DbInfo.Database;

			// A column is inserted only if it is createable and is either not system generated or
			// PreserveSystemGeneratedIds is on.
			var insert = BuildInsert(TableInfo,
				field => (!field.IsSystemGenerated || Dest.DbWriterOptions.PreserveSystemGeneratedIds)
				         && field.IsCreateable);
			// Replaces the placeholder FROM with the source's actual query.
			AddSourceQuery(insert);

			executionPdInfo.DmlStatements.Add(Selmerel.Localization.Localizable.Strings.InsertingDataIntoP0.FormatWith(TableInfo.FullName), insert);
		}
	}
}
