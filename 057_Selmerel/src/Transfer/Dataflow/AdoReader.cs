/*
 * Reads the rows of the ADO source item's schema DataTable as records. Open loads the whole table
 * and resets the row cursor. Each ReadNextRecord call turns one row into a record shaped by the
 * item's OutboundMeta, and OnClose drops the table. Errors go to RaiseUnhandledException instead
 * of propagating.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using System.Data;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
	internal class AdoReader : BaseReader
	{
		private readonly DataflowItemDataSourceAdo Ado;
		private int _NextRowToRead;
		private DataTable _Table;

		public AdoReader(DataflowItemDataSourceAdo ado, IFlowRuntimeContext context)
		{
			Ado = ado;
			Context = context;
		}

		public override void Open()
		{
			try
			{
				_Table = Ado.GetDataTable();
				_NextRowToRead = 0;
			}
			catch (Exception ex)
			{
				RaiseUnhandledException(ex);
			}
		}

		protected override void OnClose()
		{
			_Table = null;
		}

		protected override RecordObject ReadNextRecord()
		{
			try
			{
				// A null return means end of data, so an empty table ends on the first call.
				if (_NextRowToRead >= _Table.Rows.Count)
				{ return null; }

				var rd = Context.GetFromCacheOrCreate(Ado.OutboundMeta);
				var dr = _Table.Rows[_NextRowToRead++];

				for (int x = 0; x < dr.Table.Columns.Count; x++)
				{
					var value = dr[x];
					// Null and DBNull cells are skipped, leaving that position as the record from
					// GetFromCacheOrCreate already holds it.
					if (value != null && value != DBNull.Value)
					{
						rd.SetValue(x, ValueConverter.ChangeType(value, Ado.OutboundMeta.Elements[x].DataType));
					}
				}

				return rd;
			}
			catch (Exception ex)
			{
				RaiseUnhandledException(ex);
			}

			return null;
		}
	}
}
