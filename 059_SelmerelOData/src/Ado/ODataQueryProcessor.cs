/*
 * Turns an OData request URI into an AQL query through ODataToAqlConverter, runs it against the
 * model's record reader and writes one page of results as OData JSON with @odata.context and,
 * while records remain, @odata.nextLink. Initialize must run before ExecuteQuery, since
 * OnInitialize builds the query and sets the single-entity flag, original URI, query id, position
 * and skip that the writers read. Open readers live in a static cache shared by all instances and
 * looked up by query id and position. A follow-up request carrying the id from a next link borrows
 * the reader and continues where the last page stopped; the entry is dropped once the reader is
 * exhausted or a single entity was read.
 */
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using Microsoft.OData;
using Microsoft.OData.UriParser;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Selmerel.OData.Ado
{
	[SuppressMessage("Maintainability", "CA1510:Use ArgumentNullException throw helper", Justification = "This is Selmerel direction")]
	public class ODataQueryProcessor : Processor
	{
		/// <summary>
		/// Static, so cached readers outlive the processor instance that opened them and are
		/// visible to later requests.
		/// </summary>
		private static readonly ODataQueryCache QueryCache = new ODataQueryCache();
		public const string QueryIdParamName = "id";
		/// <summary>
		/// Replaced by the four-argument constructor; the default leaves scheme, host, port and
		/// path empty, so the context URL then begins with "://".
		/// </summary>
		private readonly RequestParams RequestParams = new RequestParams();
		private readonly IDataModelInfo ModelInfo;
		private readonly string ServerUri;
		private readonly string Uri;
		private long CurrentPosition;
		private bool IsSingleEntity;
		private ODataUri OriginalUri;
		private AqlQuery Query;
		private long QueryId;
		private int Skip;

		/// <summary>Initializes a new instance of the <see cref="ODataQueryProcessor"/> class.</summary>
		internal ODataQueryProcessor(IServerComponentHost host, string serverUri, string queryUri)
		{
			Host = host;
			// The first node of the query URI selects the data model below; only the remainder is
			// handed to the converter as the query URI.
			Uri = queryUri.Contains('/') ? queryUri.RemoveFirstNode('/') : queryUri;
			ServerUri = serverUri;
			ModelInfo = Host.AdmDbServer.GetDataModelInfo(queryUri.GetFirstNode('/'))!;
		}

		private IServerComponentHost Host { get; }

		internal ODataQueryProcessor(IServerComponentHost host, string serverUri, string queryUri, RequestParams reqParams) : this(host, serverUri, queryUri)
		{
			RequestParams = reqParams;
		}

		/// <summary>
		/// Read from configuration on every access, so the page size follows the current settings.
		/// </summary>
		private int PageRecordCount => JaldaLinContext.ConfigParameters.ODataConfigParameters.ResultPageRecordCount;

		private bool IsEof { get; set; }

		/// <inheritdoc />
		protected override void OnInitialize()
		{
			base.OnInitialize();
			Query = BuildQuery();

			// Without a $skip in the request, Skip stays 0 and next links count from the start.
			if (Query.Skip != null)
			{
				Skip = Query.Skip.Value;
			}
		}

		private AqlQuery BuildQuery()
		{
			var uriConverter = new ODataToAqlConverter(ModelInfo, ServerUri, Uri);
			uriConverter.Convert();

			// These fields are side effects of conversion and are read by ExecuteQuery and
			// WriteNextLink, so nothing there works before BuildQuery has run.
			IsSingleEntity = uriConverter.IsSingleEntity;
			OriginalUri = uriConverter.ODataUri;

			QueryId = uriConverter.QueryId;
			CurrentPosition = uriConverter.CurrentPosition;

			return uriConverter.Query;
		}

		public Stream ExecuteQuery()
		{
			// A zero query id skips the cache, and the query is always run afresh.
			if (QueryId != 0 && QueryCache.TryBorrow(QueryId, CurrentPosition, out var cacheItem))
			{
				var s = ExecuteReader(cacheItem.Reader);
				// The reader goes back to the cache after the page is written; an exhausted or
				// single-entity query is then removed.
				QueryCache.Return(cacheItem);

				if (IsEof || IsSingleEntity)
				{
					QueryCache.Remove(cacheItem);
				}

				return s;
			}

			var reader = InitializeQuery();
			// Added before writing because the local ExecuteReader captures cacheItem and stores
			// the new position and next link on it.
			cacheItem = QueryCache.Add(QueryId, reader, CurrentPosition);

			return ExecuteReader(reader);

			MemoryStream ExecuteReader(IRecordReader reader)
			{
				var stream = new MemoryStream();
				try
				{
					// leaveOpen keeps the MemoryStream usable after the writers are disposed at
					// the end of the try block, which flushes the JSON before the finally rewinds
					// the stream.
					using var sw = new StreamWriter(stream, Encoding.UTF8, 4096, leaveOpen: true);
					using var jsonWriter = new JsonTextWriter(sw);

					var writer = new ObjectJsonWriter(jsonWriter, PageRecordCount);

					jsonWriter.WriteStartObject();
					WriteODataContext(jsonWriter, reader.Meta);

					int count = 0;
					// A single entity is written as members of the top-level object instead of a
					// value array; count stays 0 and the position does not move.
					if (IsSingleEntity)
					{
						var item = GetObjects(reader, PageRecordCount).FirstOrDefault();

						if (item != null)
						{
							writer.WriteMembers(item);
						}
					}
					else
					{
						count = writer.Write(GetObjects(reader, PageRecordCount), "value");
						// Example: a position of 100 and a 50-record page leave CurrentPosition at
						// 150, stored on the cache item for the next borrow.
						CurrentPosition += count;
					}

					cacheItem.CurrentPosition = CurrentPosition;
					WriteNextLink(jsonWriter, count, cacheItem);
					jsonWriter.WriteEndObject();
				}
				finally
				{
					stream.Position = 0;
				}

				return stream;
			}
		}

		private IRecordReader InitializeQuery()
		{
			var reader = ModelInfo.CreateReader(Query);

			// Readers that are also processors forward their unhandled exceptions to this
			// processor and are initialized before the first Read.
			if (reader is IProcessor processor)
			{
				processor.UnhandledException += (_, args) => RaiseUnhandledException(args);
				processor.Initialize();
			}

			return reader;
		}

		private IEnumerable<IDataObject> GetObjects(IRecordReader reader, int maxCount)
		{
			int count = 0;

			// The count check runs before Read, so the page limit consumes no record past the last
			// one returned; with a limit of 2 and five rows, the third row stays for the next page.
			while (count < maxCount && reader.Read())
			{
				count++;
				yield return reader.CurrentRecord;
			}

			// A page shorter than the limit means the reader has no more records.
			if (count < maxCount)
			{
				IsEof = true;
			}
		}

		/// <summary>
		/// Builds the fragment after $metadata# recursively: the object name and, inside
		/// parentheses, its element names when there are more than one, then each referenced and
		/// child object in the same form. Orders with elements Id and Date and no nested objects
		/// gives Orders(Id,Date); with one element it gives Orders(); an empty meta object adds
		/// nothing.
		/// </summary>
		private string GetMetadataJson(IMetaObject meta)
		{
			var sb = new StringBuilder();
			GetMetadataJson(meta, sb);

			return sb.ToString();
		}

		private void GetMetadataJson(IMetaObject meta, StringBuilder sb)
		{
			if (meta.IsEmpty())
			{
				return;
			}

			sb.Append(meta.Name);
			sb.Append('(');

			if (meta.Elements.Count > 1)
			{
				sb.Append(meta.Elements.Cast<IMetaElement>().Select(item => item.Name).ToDelimitedString(","));
			}

			meta.Referenced.Cast<IMetaObject>().Concat(meta.Children.Cast<IMetaObject>()).ForEach(item => GetMetadataJson(item, sb));
			sb.Append(')');
		}

		private void WriteODataContext(JsonWriter writer, IMetaObject meta)
		{
			writer.WritePropertyName("@odata.context");
			writer.WriteValue($"{RequestParams.Scheme}://{RequestParams.Host}{GetPort()}{RequestParams.Path}$metadata#" + GetMetadataJson(meta));

			string GetPort()
			{
				// The colon and port are added only when a port was given; otherwise host and path
				// join directly.
				return String.IsNullOrEmpty(RequestParams.Port) ? String.Empty : ":" + RequestParams.Port;
			}
		}

		private void WriteNextLink(JsonWriter writer, int count, ODataQueryCacheItem cacheItem)
		{
			// No next link is written for the last page or a single entity, and the cached reader
			// is dropped.
			if (IsEof || IsSingleEntity)
			{
				QueryCache.Remove(cacheItem);
				return;
			}

			// The next $skip is the original skip plus this page: with $skip=20 and 50 records
			// returned, the link asks for $skip=70 and carries the query id so the cached reader
			// can be borrowed.
			int skip = count + Skip;
			OriginalUri.Skip = skip;
			var uri = OriginalUri.BuildUri(ODataUrlKeyDelimiter.Slash);
			uri = uri.AddQueryParameter(QueryIdParamName, QueryId);

			writer.WritePropertyName("@odata.nextLink");

			var path = ResolvePort(uri.PathAndQuery);
			writer.WriteValue(GetPaginatedPath(path));
			// The cache item keeps the path and query as built, before the port prefix is cut and
			// the API prefix added.
			cacheItem.NextLink = uri.PathAndQuery;
		}

		private string GetPaginatedPath(string path)
		{
			if (String.IsNullOrWhiteSpace(path))
			{
				return path;
			}

			// Blank paths pass through unchanged; others get the API route and the model name put
			// in front.
			return $"/api/OData/{ModelInfo.Name}" + path;
		}

		private string ResolvePort(string path)
		{
			var port = ServerUri.StripFirstNode(':');

			// The text StripFirstNode takes from ServerUri is cut off the start of the path only
			// when it is non-empty and actually leads the path.
			if (!String.IsNullOrEmpty(port) && path.StartsWith(port))
			{
				return path.Substring(port.Length);
			}

			return path;
		}

		public static string GetAqlFromUri(IServerComponentHost host, string uri)
		{
			// Used only to produce AQL text: the query is built and rendered through
			// AqlCodeGenerator, never executed.
			var qp = new ODataQueryProcessor(host, JaldaLinContext.ServerUrl, uri);
			qp.Initialize();
			qp.BuildQuery();

			return new AqlCodeGenerator(qp.ModelInfo).Generate(qp.Query);
		}
	}
}
