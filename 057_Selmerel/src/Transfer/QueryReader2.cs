/*
 * Reads records produced by a data-model query. Open picks the connection info, either the
 * layout's own or the data model's, then builds a DataModelReaderBase from the layout's AQL and
 * keeps its enumerator together with a template QueryDataObject. ReadNextRecord advances that
 * enumerator, clones the template for each row, fills the clone's values, and wraps it in a
 * numbered Record. Open must run before any read. Provider CPExceptions are rethrown as
 * ReaderException.
 */
using static Selmerel.Localization.Localizable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
	internal class QueryReader2 : DbReaderBase
	{
		public QueryReader2(QueryLayout recordLayout, IFlowRuntimeContext context) : base(recordLayout, context)
		{
			DbInfo = Options.DbInfo;
		}

		public new QueryLayout Layout { get => _Layout as QueryLayout; set => _Layout = value; }

		public new QueryReaderOptions Options { get => _Options as QueryReaderOptions; set => _Options = value; }

		IEnumerator<IDataObject> _AdmRecordReader;
		DataModelReaderBase _DataModelReader;
		QueryDataObject _Qro;
		public override void Open()
		{
			try
			{
				var paths = Layout.GetSourcePaths();
				var aql = Layout.GetAQL();
				// When OverrideDataModelDbInfo is set, the layout's connection info replaces the
				// one stored in the data model document.
				var dbInfo = Layout.ReaderOptions.OverrideDataModelDbInfo ? Layout.DbInfo : Layout.DataModelDocument.DbInfo;

				using var connection = dbInfo.GetProvider().CreateAndOpenConnection(dbInfo, null, HostConnectionUsage.OneTimeQuery);
				// A null path list still builds a reader. Only an empty array skips it.
				if (paths == null || paths.Length > 0)
				{
					_DataModelReader = new DataModelReaderBase(Context.Host, aql, connection);
					_DataModelReader.DataPreviewSettings = Context?.DocumentContext?.DataPreviewSettings;
					_DataModelReader.DataModel = Layout.DataModelDocument;
					// Writes the chosen connection info back into the layout's data model
					// document, so it changes that shared object.
					_DataModelReader.DataModel.DbInfo = dbInfo;
					_DataModelReader.Name = this.Name;
					_DataModelReader.TraceWriter = TraceWriter;
					// Errors from the inner reader are passed on through this reader's
					// RaiseUnhandledException.
					_DataModelReader.UnhandledException += _DataModelReader_UnhandledException;
					_DataModelReader.Initialize();

					_AdmRecordReader = _DataModelReader.GetEnumerator();
					// Serves as a template that is cloned for each record.
					_Qro = new QueryDataObject(Layout.Meta, paths);
				}
			}
			catch (CPException ex)
			{
				throw new ReaderException(ex.Message, ex);
			}
			// Set even when no enumerator was created; reading after an empty path list then ends
			// the stream at once.
			_IsOpen = true;

		}

		private void _DataModelReader_UnhandledException(object sender, UnhandledErrorEventArgs e)
		{
			RaiseUnhandledException(e.ErrorInfo);
		}

		protected override RecordObject ReadNextRecord()
		{

			try
			{
				if (!_IsOpen)
				{
					throw new ReaderException(Messages.CallToAnUnopenQueryReaderEncountered.Text);
				}
				// A missing enumerator or an exhausted one ends the stream with null. A null
				// current item also returns null.
				if (_AdmRecordReader != null && _AdmRecordReader.MoveNext())
				{
					var t = _AdmRecordReader.Current;
					if (t != null)
					{
						// Cloning gives each record its own value array instead of sharing the
						// template's.
						var qdo = _Qro.Clone();
						qdo.ValueArray = GetValueArray(t);
						// The index is one above the previous counter value, and the atomic
						// increment keeps numbering consistent across threads.
						var rec = new Record(Layout, qdo)
						{
							RecordIndex = Interlocked.Increment(ref _CurrentRecordNumber)
						};

						return rec;
					}
				}

				return null;
			}
			catch (CPException ex)
			{
				throw new ReaderException(ex.Message, ex);
			}
		}

		private object[] GetValueArray(IDataObject obj)
		{
			var length = obj.Meta.Elements.Count;
			var values = new object[length];

			for (int i = 0; i < obj.Meta.Elements.Count; i++)
			{
				// DBNull values become plain null in the record.
				values[i] = obj[i] is DBNull ? null : obj[i];
			}

			return values;
		}
		protected override void OnClose()
		{
			// The shared connection is closed only when this reader owns it. The inner data-model
			// reader is always closed.
			if (_OwnsConnection)
			{
				Connection?.Close();
			}
			_DataModelReader?.Close();
		}

		protected override void OnTerminate()
		{
			// The inner reader is terminated before the base class finishes its termination.
			_DataModelReader?.Terminate();
			base.OnTerminate();
		}

		public override string GetSql()
		{
			try
			{
				return Layout.GetRuleQuerySql();
			}
			catch (CPException ex)
			{
				throw new ReaderException(ex.Message, ex);
			}
		}
	}
}
