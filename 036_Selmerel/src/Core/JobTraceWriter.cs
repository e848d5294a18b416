/*
 * Writes trace items to the JobTrace table one row at a time, using a fixed pool of prepared
 * insert commands. The counting constructor fills the pool by calling CreateCommand count times.
 * Write takes a command from the pool, waiting while all are in use. It fills the command's
 * parameters by position with SetParameters, runs it on a newly opened connection and puts it
 * back. Dispose disposes the pooled commands and then cancels the shared token, which ends any
 * Write still waiting for a command.
 */
using Selmerel.Events.ErrorEvents;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Data;
using System.Threading;
using Selmerel.Localization;

namespace Selmerel.Core
{
	public class JobTraceWriter :  DisposableBase, IJobTraceWriter
	{
		/// <summary>
		/// The Level column is bound to this parameter name rather than to its column name, and
		/// CreateCommand uses the same constant when it declares the parameter type.
		/// </summary>
		private const string STR_LevelParamName = "LevelParam";
		
		/// <summary>
		/// Pool of reusable insert commands; its size limits how many Write calls can run at once.
		/// </summary>
		private readonly BlockingCollection<IDbCommand> Commands;
		private readonly IServerComponentHost Host;
		/// <summary>
		/// Cancelled only in Dispose; after that, a blocked Take throws OperationCanceledException
		/// and commands are no longer returned to the pool.
		/// </summary>
		private readonly CancellationTokenSource CancellationToken = JaldaLinContext.CreateTaskTokenSource();
		public JobTraceWriter(IServerComponentHost host)
		{
			Host = host;
		}
		public JobTraceWriter(IServerComponentHost host, int count)
		{
			Host = host;
			Commands = new BlockingCollection<IDbCommand>();
			// With count 0 the pool stays empty, and each Write waits until Dispose cancels the
			// token.
			for (int i = 0; i < count; i++)
			{
				IDbCommand command = CreateCommand();
				Commands.Add(command);
			}
		}
		private DatabaseInfo DbInfo => Host.DbInfo;
		private IDbProvider Provider => DbInfo.GetProvider();
		public void Write(TraceItem item)
		{
			IDbCommand command = null;
			try
			{
				// Waits while every pooled command is in use. Once the token is cancelled this
				// throws OperationCanceledException, which the catch below swallows, so the item
				// is not written.
				command = Commands.Take(CancellationToken.Token);
				using (IDbConnection conn = Host.CreateAndOpenConnection(HostConnectionUsage.WriteWait))
				{
					// The command is reused, so each parameter from the previous item is
					// overwritten by position before the command runs.
					SetParameters(command, item);
					command.Connection = conn;
					Host.DbInfo.GetProvider().ExecuteNonQuery(command);
				}
			}
			catch(OperationCanceledException)
			{
			}
			finally
			{
				// command is still null when Take was cancelled, so nothing is returned to the
				// pool in that case.
				if (command != null)
				{
					if (!CancellationToken.IsCancellationRequested)
					{
						// Putting the command back lets the next waiting Write go ahead.
						Commands.Add(command, CancellationToken.Token);
					}
				}
				
			}
		}
		internal IDbCommand CreateCommand()
		{
			SqlInsert expr = new SqlInsert("JobTrace");
			// When the provider cannot generate keys itself, Id is taken from the JobTrace_Id_Seq
			// sequence in the configured schema; otherwise Id is left out of the insert.
			if (!Provider.SupportsSystemGeneratedKeys)
			{
				string sequenceName = "JobTrace_Id_Seq";
				SqlSequenceNextValue value = new SqlSequenceNextValue
				{
					Name = new SqlObject { Schema = DbInfo.Schema, Name = sequenceName }
				};
				expr.AddSet("Id", value);
			}
			expr.
				AddSetWithParam("JobId").
				AddSetWithParam("ParentJobId").
				AddSetWithParam("ActionName").
				AddSetWithParam("Message").
				AddSetWithParam("ErrorInfo").
				AddSetWithParam("TraceEvent").
				AddSetWithParam("Level", STR_LevelParamName).
				AddSetWithParam("Severity").
				AddSetWithParam("Document").
				AddSetWithParam("SqlStatement").
				AddSetWithParam("AdditionalInfoType").
				AddSetWithParam("ServerName").
				AddSetWithParam("RecordText").
				AddSetWithParam("TraceSessionId").
				AddSetWithParam("SubProcessId").
				AddSetWithParam("RestRequestBody").
				AddSetWithParam("RequestId").
				AddSet("CreateDtTm", new SqlSnippetExpression { Text = Provider.CurrentUtcDateFunction });
			string sql = Host.DbInfo.CreateSqlCodeGenerator(expr).GenerateSql();
			IDbCommand command = Provider.CreateCommand(sql);
			// Parameters are declared in the same column order as the SET list, so their positions
			// 0 to 16 are the indexes SetParameters writes to.
			Provider.AddParameterType(command, "JobId", CoreDbType.Int64);
			Provider.AddParameterType(command, "ParentJobId", CoreDbType.Int64);
			Provider.AddParameterType(command, "ActionName", CoreDbType.NVarChar);
			Provider.AddParameterType(command, "Message", CoreDbType.NText);
			Provider.AddParameterType(command, "ErrorInfo", CoreDbType.NText);
			Provider.AddParameterType(command, "TraceEvent", CoreDbType.NVarChar);
			Provider.AddParameterType(command, STR_LevelParamName, CoreDbType.Int64);
			Provider.AddParameterType(command, "Severity", CoreDbType.Int64);
			Provider.AddParameterType(command, "Document", CoreDbType.NVarChar);
			Provider.AddParameterType(command, "SqlStatement", CoreDbType.NText);
			Provider.AddParameterType(command, "AdditionalInfoType", CoreDbType.NText);
			Provider.AddParameterType(command, "ServerName", CoreDbType.NVarChar);
			Provider.AddParameterType(command, "RecordText", CoreDbType.NText);
			Provider.AddParameterType(command, "TraceSessionId", CoreDbType.Int64);
			Provider.AddParameterType(command, "SubProcessId", CoreDbType.Int64);
			Provider.AddParameterType(command, "RestRequestBody", CoreDbType.NText);
			Provider.AddParameterType(command, "RequestId", CoreDbType.NText);
			return command;
		}
		/// <summary>
		/// Each index matches the position of a parameter declared in CreateCommand; for example,
		/// index 6 is the Level parameter.
		/// </summary>
		private void SetParameters(IDbCommand command, TraceItem item)
		{
			Provider.SetParameterValue(command, 0, item.JobId);
			Provider.SetParameterValue(command, 1, item.ParentJobId);
			Provider.SetParameterValue(command, 2, item.ActionName);
			Provider.SetParameterValue(command, 3, item.Message);
			// ErrorInfo is stored as its XML text, or as null when the item has none.
			Provider.SetParameterValue(command, 4, item.ErrorInfo != null ? item.ErrorInfo.GetXml() : null);
			// TraceEvent.None is stored as null, not as its name.
			Provider.SetParameterValue(command, 5, item.TraceEvent == TraceEvent.None ? null : item.TraceEvent.ToString());
			// Level and Severity are stored as their integer values.
			Provider.SetParameterValue(command, 6, (int)item.Level);
			Provider.SetParameterValue(command, 7, (int)item.Severity);
			Provider.SetParameterValue(command, 8, item.Document);
			Provider.SetParameterValue(command, 9, item.SqlStatement);
			// AdditionalInfoType is stored by its name.
			Provider.SetParameterValue(command, 10, item.AdditionalInfoType.ToString());
			Provider.SetParameterValue(command, 11, item.ServerName);
			Provider.SetParameterValue(command, 12, item.RecordText);
			Provider.SetParameterValue(command, 13, item.TraceSessionId);
			Provider.SetParameterValue(command, 14, item.SubProcessId);
			Provider.SetParameterValue(command, 15, item.RestRequestBody);
			Provider.SetParameterValue(command, 16, item.RequestId);
		}

		/// <summary>
		/// Does nothing when called from a finalizer. Pooled commands are disposed first, and the
		/// token is cancelled afterwards so that blocked Write calls return.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}
			
			try
			{
				// TryTake does not wait, so the loop stops as soon as the pool is empty.
				while(Commands.TryTake(out var command))
				{
					command.Dispose();
				}
			}
			catch (OperationCanceledException)
			{
			}
			
			CancellationToken.Cancel();
			base.Dispose(true);
		}
	}
}
