/*
 * Writes records to a database per transaction scope by handing them to a WriterPool sized to the
 * runtime's processor count. Open turns off bulk insert and batched update, sets the writable
 * fields and initializes the pool, so it must run before Release. Terminate and Close are
 * forwarded to the pool.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	class DbWriterRt : DbWriterBase, IScopedProcessor, IWriterWithStrategy
	{
		public DbWriterRt(DbLayoutBase layout, IFlowRuntimeContext context) : base(layout)
		{
			this.Context = context;
			WriterPool = new WriterPool(layout.Name, context, this, context.ProcessorCount);
		}
		/// <summary>
		/// This constructor chains to the first, so it also creates WriterPool and Open can call
		/// WriterPool.Initialize.
		/// </summary>
		public DbWriterRt(DbLayout layout, WritePorts[] mappedElements, IFlowRuntimeContext context) : this(layout, context)
		{
			MappedElements = mappedElements;
		}

		private WritePorts[] MappedElements { get; set; }

		private WriterPool WriterPool { get; }

		public override IEnumerable<IDataObject> Release(IScopedProcessContext rtc, RtTransactionContext tc)
		{
			// Each release opens its own connection for the pool and returns the same records it
			// processed.
			var rt = new List<RecordObject>(rtc.Release(tc).Cast<RecordObject>());
			using (IDbConnection connection = Options.DbInfo.CreateAndOpenConnection())
			{
				WriterPool.Process(rt, connection);
				return rt;
			}
		}

		public IDbWriteStrategy BuildDbWriteStrategy()
		{
			return DbWriteStrategyFactory.Create(this, Layout as DbLayout, MappedElements);
		}

		public override void Open()
		{
			DbWriterOptions dboptions = Options;
			dboptions.UseBulkInsert = false;
			dboptions.UseBatchedUpdate = false;
			_IsOpen = true;

			SetWriteableFields();
			WriterPool.Initialize();
			WriterPool.UnhandledException += WriterPool_UnhandledException;
		}

		private void WriterPool_UnhandledException(object sender, UnhandledErrorEventArgs e)
		{
			RaiseUnhandledException(e);
		}

		protected override void OnTerminate()
		{
			WriterPool?.Terminate();
		}

		protected override void OnClose()
		{
			WriterPool?.Close();
		}

		protected override void SetWriteableFields()
		{
			base.SetWriteableFields();
			// This replaces any mapped elements passed to the constructor with the base class's
			// writable fields, before the pool is initialized.
			this.MappedElements = WriteableFields;
		}

		/// <summary>
		/// Overridden with an empty body, so no per-record write-completed event is raised from
		/// here.
		/// </summary>
		public override void RaiseWriteCompleted(RecordObject recordObject)
		{
		}
	}
}
