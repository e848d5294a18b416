/*
 * Shared base for database write processors. It holds the destination and its writer, prepares the
 * writer options of the destination layout on initialize, and passes end-of-input, close and
 * terminate on to the writer. GetMappedElements tells the writer which write actions each layout
 * field takes part in. BuildOutput turns a mapped record with per-action children into the single
 * child to write, setting its strategy and database action from the port stored on its meta.
 * Subclasses assign Writer, which EndOfInput, OnClose and OnTerminate then use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	internal class DbWriteProcessorBase : AsyncProcessorBase
	{
		/// <summary>
		/// Keeps the writer from being closed twice.
		/// </summary>
		private bool _WriterClosed;

		protected DbWriteProcessorBase(DataflowRuntimeContext context, DataflowItemDataDestinationDatabase dest)
			: base(dest.Name)
		{
			Context = context;
			Dest = dest;
		}

		protected DbWriterBase Writer { get; set; }

		protected DataflowItemDataDestinationDatabase Dest { get; }

		protected WritePorts[] GetMappedElements()
		{
			// Paths deeper than this limit are nested elements and are not columns. The limit is 2
			// for a single port and 3 otherwise.
			int maxNodes = Dest.PortType == WritePortType.Single ? 2 : 3; //mapping only goes to two levels deep in case of multiple meta

			// There is one entry per layout field, indexed by element index; a field with no
			// mapped path stays at no flags.
			var ports = new WritePorts[Dest.Layout.Fields.Count];
			var paths = Dest.DestinationPaths
				.Where(path => path.Nodes.Count <= maxNodes);

			foreach(var path in paths)
			{
				if(Dest.PortType != WritePortType.Single)
				{
					// The port for a path is stored on the Tag of that path's meta object.
					var port = (WritePorts)((MetaObject)path.Meta).Tag;
					// The flags are ORed, so a field mapped from both the Insert and the Update
					// ports ends up with Insert | Update.
					ports[path.ElementIndex] |= port;
				}
				else
				{
					// With a single port, the action comes from each record, so every mapped column is
					// allowed all four actions.
					ports[path.ElementIndex] = WritePorts.Insert | WritePorts.Update | WritePorts.Delete | WritePorts.Upsert;
				}
			}

			return ports;
		}

		internal static RecordObject BuildOutput(RecordObject mapped, DataflowItemDataWithLayout dest, int startAt = 0)
		{
			RecordObject output = null;
			// The first non-null referenced child at or after startAt is the one used; any later
			// child is ignored.
			for(int i = startAt; i < mapped.Meta.Referenced.Count; i++)
			{
				if(mapped.IsReferencedNull(i))
					continue;//shouldn't happen
				output = (RecordObject)mapped.GetReferenced(i);
				WritePorts port = (WritePorts)((MetaObject)output.Meta).Tag;
				output.WriteStrategyAction = GetAction(port);
				output.DatabaseAction = GetDbAction(output.WriteStrategyAction);
				// The record is re-typed to the destination layout meta and detached from its
				// parent, so it stands alone as a row.
				output.Meta = dest.Layout.Meta;
				output.Parent = null;
				break;//should only be one referenced record
			}

			if(output is null)
				return null;

			// Copied messages get an empty field name and index -1, as they no longer refer to a
			// field of the output record.
			if(mapped.HasMessages)
				output.Messages.AddRange(mapped.Messages.Select(lmi => new LogMessageInfo(lmi)
				{
					FieldName = string.Empty,
					FieldIndex = -1
				}));

			return output;
		}

		private static WriteStrategyAction GetAction(WritePorts writePort)
		{
			WriteStrategyAction actionEnum;
			// Only single flags match a case; a combination such as Insert | Update falls to
			// Unknown.
			switch(writePort)
			{
				case WritePorts.Insert:
					actionEnum = WriteStrategyAction.Insert;
					break;
				case WritePorts.Update:
					actionEnum = WriteStrategyAction.Update;
					break;
				case WritePorts.Upsert:
					actionEnum = WriteStrategyAction.Upsert;
					break;
				case WritePorts.Delete:
					actionEnum = WriteStrategyAction.Delete;
					break;
				case WritePorts.Skip:
					actionEnum = WriteStrategyAction.Skip;
					break;
				case WritePorts.Error:
					actionEnum = WriteStrategyAction.Error;
					break;
				default:
					actionEnum = WriteStrategyAction.Unknown;
					break;
			}
			return actionEnum;
		}

		private static DatabaseAction GetDbAction(WriteStrategyAction action)
		{
			DatabaseAction actionEnum;
			switch(action)
			{
				case WriteStrategyAction.Insert:
					actionEnum = DatabaseAction.Inserted;
					break;
				case WriteStrategyAction.Update:
					actionEnum = DatabaseAction.Updated;
					break;
				case WriteStrategyAction.Upsert:
					actionEnum = DatabaseAction.Upsert;
					break;
				case WriteStrategyAction.Delete:
					actionEnum = DatabaseAction.Deleted;
					break;
				case WriteStrategyAction.Skip:
					actionEnum = DatabaseAction.Skipped;
					break;
				case WriteStrategyAction.Unknown:
					actionEnum = DatabaseAction.Unknown;
					break;
				case WriteStrategyAction.Error:
					actionEnum = DatabaseAction.Rejected;
					break;
				case WriteStrategyAction.SkipIdentical:
					actionEnum = DatabaseAction.SkippedDatabaseRecordIdentical;
					break;
				case WriteStrategyAction.SkipConditionFailed:
					actionEnum = DatabaseAction.SkippedUpdateConditionFailed;
					break;
				default:
					actionEnum = DatabaseAction.Unknown;
					break;
			}
			return actionEnum;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			DbLayout dbLayout = (DbLayout)Dest.Layout;
			dbLayout.WriterOptions = new DbWriterOptions(Dest.DbWriterOptions);
			// The chained assignment puts the same TableInfo on both the writer options and the
			// new DbInfo.
			dbLayout.DbInfo = new DatabaseInfo(Dest.DbWriterOptions.DbInfo)
			{
				TableInfo = dbLayout.WriterOptions.TableInfo = Dest.DbWriterOptions.TableInfo
			};

			dbLayout.WriterOptions.DoNotProcessRecordsWithErrors = Dest.DoNotProcessRecordsWithErrors;
		}

		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			base.EndOfInput(completedPrecedingActions, endOfInputComplete);
			// The writer is finished only on the final end of input, and completion is raised
			// after it.
			if(endOfInputComplete)
			{
				Writer.EndOfInput(completedPrecedingActions, endOfInputComplete);
				RaiseCompleted();
			}
		}

		protected override void OnClose()
		{
			// When terminating, Close is skipped, because OnTerminate terminates the writer
			// instead.
			if(Writer != null && !_WriterClosed && !IsTerminating)
			{
				Writer.Close();
				_WriterClosed = true;
			}

			base.OnClose();
		}

		protected override void OnTerminate()
		{
			Writer?.Terminate();
			base.OnTerminate();
		}
	}
}
