/*
 * Describes a flow destination that runs a parameterised SQL statement against a database, keeping
 * the statement, connection details and writer options inside a SqlQueryLayoutDestination that
 * every property reads through QueryLayout. At run time it writes through DBWriterSqlQuery with a
 * connection that may be shared, except during preview.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.DataContracts;
using System.Text.Json.Serialization;

using Selmerel.Transfer;
namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("SQLStatementDestination")]
public class DataflowItemDataDestinationSqlQuery : 
	DataflowItemDataDestination, 
	IHasDbProviderFilter, 
	IContainsReferenceToAction, 
	IHasDbInfo,
	IAppliesSharedConnectionInfo

{
	public DataflowItemDataDestinationSqlQuery()
	{
		Layout = new SqlQueryLayoutDestination();
	}

	internal SqlQueryLayoutDestination QueryLayout => (SqlQueryLayoutDestination)Layout;

	/// <summary>
	/// Gets or sets the writer options.
	/// </summary>
	[XmlIgnore]
	public DbWriterOptionsBase WriterOptions => QueryLayout.WriterOptions;

	public override void Verify(string name, FlowDocumentVerifier verifier)
	{
		base.Verify(name, verifier);
		verifier.VerifyParameteredString(name, QueryLayout.SqlStatement, nameof(SqlQueryLayoutDestination.SqlStatement));
	}

	public override MetaUsage GetPathUsage(ObjectPath path) => MetaUsage.Both;

	public override IProcessor CreateProcessor(DataflowRuntimeContext context)
	{
		// Previewing never touches the database: a NullSetProcessor is returned instead of the
		// writer.
		if (context.IsPreviewing) return new NullSetProcessor(Name);
		return new DBWriterSqlQuery(this, context, this.GetSharedConnection(context));
	}

	/// <inheritdoc />
	[XmlIgnore]
	[JsonIgnore]
	public IEnumerable<DataProviderType> ProviderFilters
	{
		get
		{
			// Each read refreshes the filter stored on DbInfo from the client's destination
			// providers before returning it.
			DbInfo.providerFilter = JaldaLinContext.Client.DbProviders.GetDestinationDbProviders();
			return DbInfo.providerFilter;
		}
	}
	
	public bool SharingConnection { get; set; }

	public string SharedConnectionName { get; set; }
	
	public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;

	
	[ParameterContainer(ParameterLabel = "DbConnectInfo")]
	public DatabaseInfo DbInfo
	{
		get => QueryLayout.DbInfo;
		// Setting keeps the layout and its writer options pointing at the same DatabaseInfo.
		set => QueryLayout.WriterOptions.DbInfo = QueryLayout.DbInfo = value;
	}
}
