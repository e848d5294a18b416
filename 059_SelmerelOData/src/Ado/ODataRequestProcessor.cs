/*
 * Answers the non-query OData requests for a model server: the JSON service document listing
 * entity sets, the CSDL metadata document, and checks for model existence and cache staleness.
 * Query requests go through CreateQueryProcessor, which hands the same host, server URL and
 * request parameters to a new ODataQueryProcessor. The service name for each request is taken from
 * the URI by GetServiceName.
 */
using Selmerel.Core;
using Microsoft.OData.Edm;
using Microsoft.OData.Edm.Csdl;
using Newtonsoft.Json;
using System.Data;
using System.Xml;

namespace Selmerel.OData.Ado;

public class ODataRequestProcessor
{
	private readonly IAdmDbServer Server;
	private readonly string ServerUri;
	protected RequestParams ReqParams = new();

	/// <summary>
	/// Takes the model server and the server URL from the host, which CreateQueryProcessor passes
	/// on; without one, the current tenant's host is used.
	/// </summary>
	public ODataRequestProcessor(IServerComponentHost host)
	{
		Server = host.AdmDbServer;
		ServerUri = JaldaLinContext.ServerUrl;
		Host = host;
	}

	private IServerComponentHost Host { get; }

	public ODataRequestProcessor()
	{
		Host = JaldaLinContext.Host;
		Server = Host.AdmDbServer;
		ServerUri = JaldaLinContext.ServerUrl;
	}

	public ODataRequestProcessor(RequestParams rp) : this()
	{
		ReqParams = rp;
	}

	public Stream GetServiceDocument(string uri)
	{
		var dt = GetDataTables(uri);

		var retval = new ODataServiceDocument();

		var items = new List<ODataServiceDocumentItem>();

		foreach (DataRow dr in dt.Rows)
		{
			// Each table row's first column serves as both name and URL of an entity set; the kind
			// is always EntitySet.
			var item = new ODataServiceDocumentItem()
			{
				Name = (string)dr.ItemArray[0]!,
				Kind = "EntitySet",
				Url = (string)dr.ItemArray[0]!,
			};

			items.Add(item);
		}

		retval.OdataContext = $"{ReqParams.Scheme}://{ReqParams.Host}{GetPort()}{ReqParams.Path}$metadata";
		retval.Value = items;

		// Json.NET honours the DataContract and DataMember attributes, so the output uses the
		// @odata.context and value names.
		var serializer = new JsonSerializer();
		var stream = new MemoryStream();

		try
		{
			using var sw = new StreamWriter(stream, System.Text.Encoding.UTF8, 4096, leaveOpen: true);
			using var jw = new JsonTextWriter(sw);

			serializer.Serialize(jw, retval);
		}
		finally
		{
			stream.Position = 0;
		}

		return stream;

		string GetPort()
		{
			return String.IsNullOrEmpty(ReqParams.Port) ? String.Empty : ":" + ReqParams.Port;
		}
	}

	public Stream GetMetadata(string uri)
	{
		var modelInfo = GetModelContext(uri);

		var s = new MemoryStream();
		// The XmlWriter is disposed before rewinding, so all of the CSDL is flushed into the
		// stream.
		using (var sw = XmlWriter.Create(s))
		{
			CsdlWriter.TryWriteCsdl(modelInfo.EdmModel, sw, CsdlTarget.OData, out _);
		}

		s.Position = 0;
		return s;
	}

	public bool ModelExists(string modelName)
	{
		return Server.TryGetModel(modelName, out _);
	}

	public Response<bool> IsCacheStale(DateTime timestamp)
	{
		// The staleness check runs through RunAndRespond, which wraps its result in a Response.
		return Run(() => Server.IsCacheStale(timestamp));
	}

	private Response<TR> Run<TR>(Func<TR> funcToRun)
	{
		return funcToRun.RunAndRespond();
	}

	private EdmModel GetEdmModel(string modelName)
	{
		return Server.GetDataModelInfo(modelName).EdmModel;
	}

	private IDataModelInfo GetModelContext(string uri)
	{
		var serviceName = uri.GetServiceName();

		var modelInfo = Server.GetDataModelInfo(serviceName);

		return modelInfo;
	}

	private DataTable GetDataTables(string uri)
	{
		var serviceName = uri.GetServiceName();

		var dt = Server.GetTables(serviceName);

		return dt;
	}

	public ODataQueryProcessor CreateQueryProcessor(string query)
	{
		return new ODataQueryProcessor(Host, ServerUri, query, ReqParams);
	}
}
