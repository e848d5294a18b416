/*
 * Builds a SQL SELECT that finds the catalog artifacts whose stored path segments match a request
 * path and HTTP method. Path and method come either from a queued HTTP request message, resolved
 * through the host, or from explicit strings. InitSchema quotes table and column names in
 * PostgreSQL or bracket style, depending on the database provider. GetSegments normalises the
 * path, and AppendJoins adds one join per segment.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Oql.MessageQueue;

namespace Selmerel.DataTransfer.REST;
public class EndpointPathSegmentQueryBuilder
{
    private readonly bool _isPg;
    private readonly HttpRequestQueueMessage _queueMsg;
    private readonly IServerComponentHost _host;

    #region properties for queryBuilder
    private readonly string _resource = string.Empty;

    /// <summary>
    /// A queued message's request path takes precedence; the constructor's resource string is used
    /// only when no message was given.
    /// </summary>
    private string Resource => _queueMsg?.GetObject(_host).Request.Path ?? _resource;
    private string Method => _queueMsg?.GetObject(_host).Request.Method ?? _method;
    private readonly string _method = string.Empty;

    private readonly string _artifactTable = string.Empty;
    private readonly string _segmentTable = string.Empty;
    private readonly string _artifactIdCol = string.Empty;
    private readonly string _endpointIdCol = string.Empty;
    private readonly string _segmentCol = string.Empty;
    private readonly string _positionCol = string.Empty;
    private readonly string _isParamCol = string.Empty;
    private readonly string _methodCol = string.Empty;
    /// <summary>
    /// GetSegments strips the longest of these prefixes, compared case-insensitively. For example,
    /// "api/publishing/Resource/orders/5" drops three parts, leaving orders and 5, while
    /// "api/publishing/orders" drops two.
    /// </summary>
    private static readonly IReadOnlyList<string[]> Prefixes = new[]
    {
        new[] { "api", "publishing", "Resource" },
        new[] { "api", "publishing" }
    };

    /// <summary>
    /// The chained constructor runs InitSchema with host.DbInfo first, and only then stores the
    /// host.
    /// </summary>
    public EndpointPathSegmentQueryBuilder(HttpRequestQueueMessage q, IServerComponentHost host)
        : this(q, host.DbInfo)
    {
        _host = host;
    }

    public EndpointPathSegmentQueryBuilder(HttpRequestQueueMessage q, DatabaseInfo db)
    {
        _queueMsg = q;
        (_artifactTable,
         _segmentTable,
         _artifactIdCol,
         _endpointIdCol,
         _segmentCol,
         _positionCol,
         _isParamCol,
         (_methodCol, _isPg)) = InitSchema(db);
    }

    public EndpointPathSegmentQueryBuilder(string resource, string method, DatabaseInfo db)
    {
        _resource = resource ?? string.Empty;
        // A null resource becomes empty, but a null method throws ArgumentNullException.
        _method = method ?? throw new System.ArgumentNullException(nameof(method));

        (_artifactTable,
         _segmentTable,
         _artifactIdCol,
         _endpointIdCol,
         _segmentCol,
         _positionCol,
         _isParamCol,
         (_methodCol, _isPg)) = InitSchema(db);
    }
    #endregion

    public string BuildQuery()
    {
        var segs = GetSegments();

        var sb = new StringBuilder();
        sb.Append($"SELECT * FROM {_artifactTable} e");

        AppendJoins(sb, segs);

        // Requiring the endpoint's total segment count to equal the request's segment count
        // rejects longer routes that merely share a prefix. An empty path adds no joins and
        // matches only endpoints with zero segments. For example, "/api/publishing/orders/42?x=1"
        // gives two joins, s0 and s1, and a count of 2.
        sb.Append($" WHERE (SELECT COUNT(*) FROM {_segmentTable} WHERE {_endpointIdCol}=e.{_artifactIdCol})={segs.Length}");

        return sb.ToString();
    }

    private string[] GetSegments()
    {
        // Everything after '?' or '#' is cut off and surrounding slashes are trimmed, so "/" or ""
        // yields no segments.
        var path = (Resource ?? string.Empty).Split('?', '#')[0].Trim('/');
        if (path.Length == 0)
            return [];

        var raw = path.Split('/', System.StringSplitOptions.RemoveEmptyEntries);

        var parts = raw.Select(p => Sanitize(System.Uri.UnescapeDataString(p)))
                       .ToArray();

        var skip = Prefixes
                    .Where(pref => parts.Length >= pref.Length &&
                                   parts.Take(pref.Length)
                                        .SequenceEqual(pref, System.StringComparer.OrdinalIgnoreCase))
                    .Select(pref => pref.Length)
                    .DefaultIfEmpty(0).Max();

        return parts.Skip(skip).ToArray();
    }
    /// <summary>
    /// Drops control characters and doubles single quotes, because each result is placed inside a
    /// single-quoted SQL literal. Null becomes empty.
    /// </summary>
    private static string Sanitize(string s)
    {
        if (s == null)
        {
            return string.Empty;
        }

        var sb = new StringBuilder(s.Length);
        foreach (var ch in s)
        {
            if (char.IsControl(ch))
                continue;

            sb.Append(ch);
        }

        return sb.ToString()
                  .Replace("'", "''");
    }

    private void AppendJoins(StringBuilder sb, string[] segs)
    {
        // PostgreSQL compares booleans with true; the other dialect compares the stored flag with
        // 1.
        var boolTrue = _isPg ? "true" : "1";
        var methodLiteral = Sanitize(Method);

        for (var i = 0; i < segs.Length; i++)
        {
                        // Each join pins a position. A segment matches either its literal text
                        // case-insensitively or any parameter segment at that position, and the
                        // method is checked case-insensitively on every join.
                        sb.Append($" JOIN {_segmentTable} s{i} ON e.{_artifactIdCol}=s{i}.{_endpointIdCol}")
                          .Append($" AND s{i}.{_positionCol}={i}")
                          .Append($" AND (lower(s{i}.{_segmentCol})=lower('{segs[i]}') OR s{i}.{_isParamCol}={boolTrue})")
                          .Append($" AND lower(s{i}.{_methodCol})=lower('{methodLiteral}')");
        }
    }


    /// <summary>
    /// For PostgreSQL with schema pub, this gives pub."TableName" and column "Id". Otherwise it
    /// gives [pub].[TableName] and column Id, with columns left unbracketed. A null db counts as
    /// non-PostgreSQL with schema [].
    /// </summary>
    private static (string artifact,
                    string segment,
                    string artId,
                    string endpointId,
                    string segCol,
                    string posCol,
                    string paramCol,
                    (string method, bool isPg)) InitSchema(DatabaseInfo db)
    {
        var artifactName = typeof(ResourceCatalogArtifact).GetTableName();
        var segmentName = typeof(EndpointPathSegment).GetTableName();

        var isPg = db?.DataProvider == DataProviderType.PostgreSql;

        static string wrap(string s, bool pgFlag)
            => pgFlag ? $"\"{s}\"" : s;

        // The null-forgiving operator holds because isPg can be true only when db is not null.
        var schemaRaw = isPg ? db!.TableSchema : $"[{db?.TableSchema}]";

        var artifact = isPg
            ? $"{schemaRaw}.\"{artifactName}\""
            : $"{schemaRaw}.[{artifactName}]";
        var segment = isPg
            ? $"{schemaRaw}.\"{segmentName}\""
            : $"{schemaRaw}.[{segmentName}]";

        return (artifact,
                segment,
                wrap("Id", isPg),
                wrap("ArtifactId", isPg),
                wrap("Segment", isPg),
                wrap("Position", isPg),
                wrap("IsParameter", isPg),
                (wrap("Method", isPg), isPg));
    }
}
