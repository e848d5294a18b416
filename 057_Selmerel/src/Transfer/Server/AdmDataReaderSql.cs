/*
 * Streams the rows of a SQL query as data objects. The constructor takes the given query text or
 * builds it from the context, then opens a connection, creates the command and executes the
 * reader, so constructing the object already runs the query. Each Read advances the reader,
 * fetches the values in the order of the ordered select items, and assigns them onto a new
 * CDataObject through those same items. Dispose releases the reader, the command and the
 * connection.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Oql.Ado;

namespace Selmerel.Transfer.Server;

public class AdmDataReaderSql:BaseDataReader, IRecordReader
{
	private readonly IDbCommand Command;
	private readonly AdmRuntimeContext Context;
	private readonly IDataReader Reader;
	private readonly IMetaElement[] Elements;
	
	public AdmDataReaderSql(AdmRuntimeContext context, string? sqlQueryText = null)
	{
		Context = context;
		Meta = Context.AqlNodeInfo.Meta;
		SqlQueryText = sqlQueryText??context.BuildSql();
		Connection = Context.DbInfo.CreateAndOpenConnection(HostConnectionUsage.Records);
		Command = context.DbInfo.CreateCommand(SqlQueryText);
		
		Reader = context.DbInfo.GetProvider()
			.ExecuteReader(Command,Connection);
		// Elements follows the order of OrderedSelectItems, so value index i in CreateDataObject
		// belongs to select item i.
		Elements =(from i in Context.AqlNodeInfo.OrderedSelectItems select i.MetaElement).ToArray();
	}

	public override bool Read()
	{
		var read = Reader.Read();
		if (!read)
		{
			// After the last row CurrentRecord becomes null rather than keeping the final record.
			CurrentRecord = null;
			return false;
		}
		Values = Reader.GetSafeValues(Elements)!;
		CurrentRecord = CreateDataObject(Values);
		return true;
	}

	public IMetaObject Meta { get; }
	public IDataObject? CurrentRecord { get; private set; }

	public override DataTable? GetSchemaTable()
	{
		// The table only describes columns, one per element with its name and type, and holds no
		// rows.
		var r = new DataTable("Schema");
		foreach (var element in Elements)
		{
			r.Columns.Add(element.Name,element.Type);
		}

		return r;
	}

	private IDataObject CreateDataObject(IReadOnlyCollection<object?> values)
	{
		var rs = new CDataObject(Meta, parent: null, pathCache: null);
		for (var index = 0; index < values.Count; index++)
		{
			Context.AqlNodeInfo.OrderedSelectItems[index].SetValue(rs,values.GetAt(index));
		}
		return rs;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			Reader?.Dispose();
			Command?.Dispose();
			Connection?.Dispose();
		}
		base.Dispose(disposing);
	}
}
