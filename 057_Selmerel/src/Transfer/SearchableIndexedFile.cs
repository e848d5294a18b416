using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Database;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using IDbCommand = System.Data.IDbCommand;

namespace Selmerel.Transfer
{

	internal class SearchableIndexedFile : SqliteSortProcessorBase, ISearchableIndexedList
	{
		/// <summary>
		/// Must be set before initialization, because the pooled commands are built from it. The
		/// first-match methods require true and the last-match methods require false.
		/// </summary>
		public bool IsFindFirst { get; set; }

		private readonly object _Locker = new object();

		public CancellationTokenSource _Cancel;

		/// <summary>
		/// Caps concurrent lookups: with 5 commands, a sixth lookup waits in Take until one is
		/// returned.
		/// </summary>
		public int CommandPoolSize = 5;
		public int takeTimeout = 1000;


        public SearchableIndexedFile(IFlowRuntimeContext context, KeyComparer comparer, IMetaObject meta, string action, string existingDbToUse = null)
			: base(meta, comparer, existingDbToUse)
		{
			this.Context = context;
			Name = meta.Name + "_" + action;
			_Cancel = Context.CancellationTokenSource;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			Commands = CreateCommands(IsFindFirst);
		}

		BlockingCollection<IDbCommand> Commands;

		BlockingCollection<IDbCommand> CreateCommands(bool findFirst)
		{
			var bitList = new BlockingCollection<IDbCommand>();
			for (int i = 0; i < CommandPoolSize; i++)
			{
				IDbCommand cmd = BuildFindSelect(findFirst);
				// Each command has its own connection, so lookups that run at the same time do not
				// share one.
				cmd.Connection = SqliteDbInfo.CreateAndOpenConnection(Context.ProcessId);
				bitList.Add(cmd);
			}

			return bitList;
		}


		public RecordObject FindFirst(object[] key)
		{
			if (!IsFindFirst)
				throw new TransferException(Messages.ThisObjectWasCreatedWithAFindAllOption.Text);

            // The sequence is lazy, so FirstOrDefault reads only one row and then disposes the
            // enumerator, which runs FindBytes' finally and returns the command. The result is
            // null when nothing matches.
            return FindMultipleRecords(key).FirstOrDefault();
		}

        public object[] FindFirstData(object[] key)
        {
            if (!IsFindFirst)
                throw new TransferException(Messages.ThisObjectWasCreatedWithAFindAllOption.Text);

            return FindMultipleData(key).FirstOrDefault();
        }

        public RecordObject FindLast(object[] key)
		{
			if (IsFindFirst)
				throw new TransferException(Messages.ThisObjectWasCreatedWithAFindFirstOption.Text);

            // LastOrDefault reads every matching row, so the result is whichever row the query
            // returns last.
            return FindMultipleRecords(key).LastOrDefault();
		}

        public object[] FindLastData(object[] key)
        {
            if (IsFindFirst)
                throw new TransferException(Messages.ThisObjectWasCreatedWithAFindFirstOption.Text);

            return FindMultipleData(key).LastOrDefault();
        }

        protected override void OnTerminate()
        {
            Close();
            base.OnTerminate();
        }

        public IEnumerable<RecordObject> FindMultipleRecords(object[] key)
		{
			return FindBytes(key).Select(BuildRecord);
		}

        public IEnumerable<object[]> FindMultipleData(object[] key)
        {
            return FindBytes(key).Select(ArraySerializer.Deserialize);
        }

        /// <summary>
        /// Nothing runs until enumeration starts. The command stays out of the pool until the
        /// enumeration ends or its enumerator is disposed.
        /// </summary>
        protected IEnumerable<byte[]> FindBytes(object[] key)
		{
			IDbCommand cmd = null;
            // A local copy, so finally returns the command to the same collection it came from.
            var cmds = Commands;
			try
			{
				// After DisposeCommands this yields an empty sequence.
				if (cmds == null)
					yield break;

				// Blocks until a command is free; cancelling the context token throws
				// OperationCanceledException.
				cmd = cmds.Take(_Cancel.Token);

				SetFindParameters(cmd, key);

				using (var reader = ((DbProviderBase)Provider).ExecuteReader(cmd))
				{
					while (reader.Read())
					{
						yield return (byte[])reader[0];
					}
				}
			}
			finally
			{
				if (cmd != null)
					cmds.Add(cmd, _Cancel.Token);
			}
		}


		protected override void OnClose()
		{
			DisposeCommands();

			base.OnClose();
		}

		private void DisposeCommands()
		{
			lock (_Locker)
			{
				if (Commands == null)
					return;

				foreach (var cmd in Commands)
				{
					if (cmd.Connection != null)
						CallWithExceptionSuppress(cmd.Connection.Dispose);
					CallWithExceptionSuppress(cmd.Dispose);
				}

                // Null marks the pool as closed: later lookups yield nothing, and a second call
                // returns early.
                Commands = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Close();
			base.Dispose(disposing);
		}
	}
}
