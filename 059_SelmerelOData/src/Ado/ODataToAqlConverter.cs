/*
 * Turns an OData request URI into an AqlQuery. Convert parses the URI against the EDM model and
 * copies $top and $skip. It then walks the resource path to build the FROM clause: key segments
 * become equality conditions and a property segment becomes a single select item. Next it
 * translates $filter, $orderby, $select and $expand relative to the path being processed,
 * recursing into nested expands. Filters from every level are ANDed into one WHERE, and order
 * items are appended in the order they are visited. Query, ODataUri and IsSingleEntity hold
 * results only after Convert has run.
 */
using System.Linq.Expressions;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

namespace Selmerel.OData.Ado;

public class ODataToAqlConverter
{
	/// <summary>
	/// Name of the only custom query option accepted by ParseODataUri; its value becomes QueryId.
	/// </summary>
	public const string QueryIdParamName = "id";
	/// <summary>
	/// Shared by all instances and advanced only through Interlocked.Increment, so concurrent
	/// conversions get distinct ids.
	/// </summary>
	private static long LastQueryId;

	private readonly IDataModelInfo DataModelInfo;
	private readonly string ServerUri;
	private readonly string Uri;

	private IMetaObject Meta;
	/// <summary>
	/// Set from the id option while parsing; if it is still zero at the end of Convert, a fresh
	/// counter value is taken instead.
	/// </summary>
	public long QueryId;

	public ODataToAqlConverter(
		IDataModelInfo metadata,
		string serverUri,
		string serviceUri)
	{
		Uri = serviceUri;
		ServerUri = serverUri;
		Query = new();
		DataModelInfo = metadata;
	}

	public AqlQuery Query { get; }
	public ODataUri ODataUri { get; private set; }
	public bool IsSingleEntity { get; private set; }
	private bool IsSingleProperty { get; set; }

	/// <summary>
	/// Starts at the $skip value, so a request with $skip=20 reports position 20.
	/// </summary>
	public long CurrentPosition { get; set; }

	/// <summary>
	/// Reads the FROM object, so it is only usable after Convert has set Query.From.
	/// </summary>
	private IEnumerable<IMetaElement> PrimaryKeyFields => DataModelInfo.GetPrimaryKeyFields(Query.From.FromObject.Token);

	public void Convert()
	{
		// parse query options
		var odataQuery = ODataUri = ParseODataUri(DataModelInfo.EdmModel, Uri);

		// move query options into AQL capsule
		if (odataQuery.Top.HasValue)
		{
			Query.Select.Top = new AqlTop
			{
				Value = (int)odataQuery.Top.Value
			};
		}

		if (odataQuery.Skip.HasValue)
		{
			Query.Skip = new AqlSkip
			{
				Value = (int)odataQuery.Skip.Value
			};

			// The cast to int truncates a $skip larger than int.MaxValue, but CurrentPosition
			// keeps the full long value.
			CurrentPosition = odataQuery.Skip.Value;
		}

		// add from clause
		var path = GetTopPath(odataQuery);

		// For example, a URI made only of query options has no resource segment, so there is
		// nothing to select from.
		if (!path.Nodes.Any())
		{
			throw new ODataException(Localizable.Messages.ResourceMustBeSpecified.Text);
		}

		// The first path node names the root object, and every later path and filter is validated
		// against this tree.
		Meta = DataModelInfo.GetMetaObjectTree(path.Nodes[0].Name);

		// do path validation for filter / path expressions
		path.Validate(Meta, Meta.Name);

		Query.From = new()
		{
			FromObject = new(Meta.Name)
		};

		// Filter and order-by run before select, so nested expand filters are ANDed after the
		// top-level filter.
		ConvertFilterAndOrderBy(odataQuery.Filter, odataQuery.OrderBy, path);
		ConvertSelectAndExpand(odataQuery.SelectAndExpand, path);

		if (Query.OrderBy?.Items.Count == 0)
		{
			AddOrderByPrimaryKey();
		}

		if (Query.OrderBy?.Items.Count == 0 && Query.Skip is { Value: not 0 })
		{
			LangProcessor.TypeCheckAqlQuery(Query, DataModelInfo);
		}

		// A caller-supplied id wins; otherwise, the first conversion in the process gets 1, the
		// next 2, and so on.
		QueryId = QueryId == 0 ? GetId() : QueryId;
	}

	private long GetId()
	{
		return Interlocked.Increment(ref LastQueryId);
	}

	/// <summary>
	/// Runs a full conversion and discards everything except the resulting query.
	/// </summary>
	public static AqlQuery BuildQueryFromUri(IDataModelInfo modelinfo, string serverUri, string uri)
	{
		var converter = new ODataToAqlConverter(modelinfo, serverUri, uri);
		converter.Convert();

		return converter.Query;
	}

	private void LogQuery()
	{
		// Treats a file that exists but cannot be opened as locked. A missing file counts as
		// unlocked, so AppendText can create it.
		static bool IsFileLocked(string filePath)
		{
			try
			{
				if (!FilePath.FileExists(filePath, null))
				{
					return false;
				}

				using var stream = new FileStream(filePath, FileMode.Open);
				stream.Close();
			}
			catch (Exception)
			{
				return true;
			}

			return false;
		}

		// Logging happens only in QA, debug or instrumentation mode, and it silently skips a
		// locked file instead of failing the request.
		if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
		{
			var filePath = FilePath.Combine(JaldaLinContext.Paths.TestData, "ODataToAqlConverter.txt");
			if (IsFileLocked(filePath)) return;

			using var writer = File.AppendText(filePath);
			var aql = new AqlCodeGenerator(DataModelInfo).Generate(Query);
			writer.WriteLine(DateTime.Now + Environment.NewLine + aql + Environment.NewLine);
			writer.WriteLine("----------------------------" + Environment.NewLine);
		}
	}

	/// <summary>
	/// Orders by every primary key field of the FROM object, in the order the model returns them.
	/// </summary>
	private void AddOrderByPrimaryKey()
	{
		var orderByPK = new AqlOrderBy();
		foreach (var pkField in PrimaryKeyFields)
		{
			orderByPK.Items.Add(new AqlOrderItem()
			{
				Expression = new AeIdentifier(pkField.Name)
			});
		}

		// An object without primary key fields leaves the existing OrderBy untouched.
		if (orderByPK.Items.Count > 0)
		{
			Query.OrderBy = orderByPK;
		}
	}

	private void ConvertSelectAndExpand(SelectExpandClause selectAndExpand, ObjectPath referencePath)
	{
		// With no $select, or with one that selects everything, all fields under the reference
		// path are taken.
		if (selectAndExpand is null || selectAndExpand.AllSelected)
		{
			// A property segment in the resource path has already added its own select item, so no
			// wildcard is added next to it.
			if (!IsSingleProperty)
			{
				// select all
				var prefixPathExpr = AeExpression.Build(referencePath);
				var selectWildcard = new AqlSelectItemWildCard
				{
					Prefix = prefixPathExpr
				};

				Query.Select.Items.Add(selectWildcard);
			}
		}
		else
		{
			selectAndExpand.SelectedItems.ForEach(item =>
			{
				if (item is WildcardSelectItem)
				{
					// prefixPath is in fact the same as referencePath at this point.
					var prefixPathExpr = AeExpression.Build(referencePath);
					var selectWildcard = new AqlSelectItemWildCard
					{
						Prefix = prefixPathExpr
					};
					Query.Select.Items.Add(selectWildcard);
				}
				else if (item is PathSelectItem path)
				{
					// Selected paths are resolved below the reference path, so inside an $expand
					// they point into the expanded object.
					var nodePath = GetElementNodePath(path.SelectedPath, referencePath);
					nodePath.Validate(Meta, Meta.Name, true);
					var pathExpr = AeExpression.Build(nodePath);
					AqlSelectItemBase aqlPath;
					// A path ending on a field selects that field; a path ending on an object
					// selects all of its fields through a prefixed wildcard.
					if (nodePath.IsElement)
					{
						aqlPath = new AqlSelectItem { Expression = pathExpr };
					}
					else
					{
						aqlPath = new AqlSelectItemWildCard { Prefix = pathExpr };
					}

					Query.Select.Items.Add(aqlPath);
				}
			});
		}

		// Without a $select/$expand clause, there are no expanded items to visit.
		if (selectAndExpand is null)
		{
			return;
		}

		foreach (var item in selectAndExpand.SelectedItems.OfType<ExpandedNavigationSelectItem>())
		{
			ConvertNavigationItem(item, referencePath);
		}
	}

	private void ConvertNavigationItem(ExpandedNavigationSelectItem item, ObjectPath referencePath)
	{
		// The child path extends the parent, so nested filters, orders and selects resolve against
		// the expanded object.
		var childReferencePath = GetNodePath(item.PathToNavigationProperty, referencePath);

		ConvertFilterAndOrderBy(item.FilterOption, item.OrderByOption, childReferencePath);

		if (item.SelectAndExpand is not null)
		{
			ConvertSelectAndExpand(item.SelectAndExpand, childReferencePath);
		}
	}

	private void ConvertFilterAndOrderBy(FilterClause filter, OrderByClause orderBy, ObjectPath referencePath)
	{
		if (filter is not null)
		{
			ParseFilter(filter, referencePath);
		}

		if (orderBy is not null)
		{
			ParseOdataOrderBy(orderBy, referencePath);
		}
	}

	private void ParseFilter(FilterClause filter, ObjectPath referencePath)
	{
		// convert odata expresion to aql-expression tree
		var aqlExpression = GetAqlExpression(filter.Expression, referencePath);
		// An Or filter gets parentheses, so ANDing it with a key or another filter keeps its grouping.
		aqlExpression = aqlExpression is AeBinaryOp { Operator: AeBinaryOpType.Or } ? new AeParentheses(aqlExpression) : aqlExpression;

		// do typechecking
		LangProcessor.TypecheckExpression(aqlExpression, Meta, false);

		// add to query
		Query.Where ??= new AqlWhere();

		// The first filter becomes the condition; each later one is ANDed onto what is already
		// there.
		Query.Where.Condition = Query.Where.Condition is null
			? aqlExpression
			: new AeBinaryOp(
				AeBinaryOpType.And,
				"AND",
				Query.Where.Condition,
				aqlExpression);

	}

	private static AeExpression GetAqlExpression(QueryNode odataExpr, ObjectPath referencePath)
	{
		if (odataExpr is null)
		{
			return null;
		}

		var aqlBuilder = new ODataExpressionToAql();
		var expr = odataExpr.Accept(aqlBuilder);

		// The builder rewrites the translated expression relative to the reference path; without a
		// path, the expression is returned as it is.
		return expr is not null && referencePath != null
			? new AqlRelativePathBuilder(referencePath).Process(expr)
			: expr;
	}

	private ODataUri ParseODataUri(IEdmModel model, string uri)
	{
		var serviceRootUri = ServerUri;
		var absoluteUri = serviceRootUri + "/" + uri;

		// Case-insensitive resolution lets "orders" match an entity set named "Orders".
		var parser = new ODataUriParser(
			model,
			new Uri(serviceRootUri),
			new Uri(absoluteUri))
		{
			Resolver = new ODataUriResolver
			{
				EnableCaseInsensitive = true
			}
		};

		var queryUri = parser.ParseUri();

		// Only the first custom option is inspected; if its name is not "id" (in any casing), the
		// request is rejected.
		var customOption = parser.CustomQueryOptions.FirstOrDefault();
		if (customOption.Key is not null)
		{
			if (StringComparer.CurrentCultureIgnoreCase.Compare(parser.CustomQueryOptions[0].Key,
				    QueryIdParamName) != 0)
			{
				throw new ODataProviderException(
					string.Format(
						Localizable.Messages.InvalidQueryOpttionP0P1.Text,
						customOption.Key,
						customOption.Value));
			}

			// The id value is converted to int, so it must fit that range even though QueryId is a
			// long.
			QueryId = (int)ValueConverter.ConvertIncomingData(customOption.Value, typeof(int));
		}

		// all other validations
		if (queryUri.Search is not null)
		{
			throw new ODataProviderException(
				"$search is not supported at this time.");
		}

		// A key addresses exactly one entity, so paging, ordering and counting options are refused
		// together with it.
		if (queryUri.Path.LastSegment is KeySegment cks)
		{
			if (queryUri.Top.HasValue
				|| queryUri.Skip.HasValue
				|| queryUri.OrderBy is not null
				|| queryUri.QueryCount.HasValue)
			{
				throw new ODataProviderException(
					Localizable.Messages.QueryOptionstopskiporderByOrcountCannotBeUsedWhenKeyIsSpecified.Text);
			}
		}

		return queryUri;
	}

	private void ParseOdataOrderBy(OrderByClause orderBy, ObjectPath referencePath)
	{
		// Follows the ThenBy chain, so "$orderby=A desc,B" yields A descending and then B
		// ascending.
		while (orderBy is not null)
		{
			var aqlExpression = GetAqlExpression(orderBy.Expression, referencePath);

			var aqlOrderBy = new AqlOrderItem()
			{
				Expression = aqlExpression,
				IsDescending = orderBy.Direction == OrderByDirection.Descending
			};

			Query.OrderBy ??= new AqlOrderBy();

			Query.OrderBy.Items.Add(aqlOrderBy);

			orderBy = orderBy.ThenBy;
		}
	}

	private ObjectPath GetTopPath(ODataUri odataUri)
	{
		var topPath = new ObjectPath();

		AddToPath(odataUri.Path, topPath);

		return topPath;
	}

	private ObjectPath GetNodePath(ODataPath odataPath, ObjectPath parentPath)
	{
		var nodePath = new ObjectPath(parentPath);

		AddToPath(odataPath, nodePath);

		return nodePath;
	}

	/// <summary>
	/// Unlike GetNodePath, each segment is translated as it is, so key and property segments are
	/// not treated specially here.
	/// </summary>
	private ObjectPath GetElementNodePath(ODataPath odataPath, ObjectPath parentPath)
	{
		var nodePath = new ObjectPath(parentPath);

		foreach (var segment in odataPath)
		{
			var transformer = new ODataSegmentToObjectPath();
			var pathNode = segment.TranslateWith(transformer);
			nodePath.Add(pathNode);
		}

		return nodePath;
	}

	/// <summary>
	/// pathNodes collects the names seen so far, so a key or property segment is checked against
	/// the path that leads up to it.
	/// </summary>
	private void AddToPath(ODataPath odataPath, ObjectPath path)
	{
		var pathNodes = new List<string>();

		foreach (var segment in odataPath)
		{
			var transformer = new ODataSegmentToObjectPath();

			switch (segment)
			{
				// The key does not add a path node; it becomes WHERE conditions on the entity
				// reached so far.
				case KeySegment ks:
					AddToWhereClause(ks, pathNodes);
					break;

				case CountSegment:
					throw new ODataException(
						"$count is not supported in this version.");
				// pathNodes[0] names the root object, so this relies on an entity segment
				// appearing earlier in the path.
				case PropertySegment ps: // this case is when we select a single column. 
					var pathToBeValidated = new ObjectPath(pathNodes);
					pathToBeValidated.Validate(DataModelInfo.GetMetaObjectTree(pathNodes[0]));
					pathToBeValidated = new(pathToBeValidated, ps.Identifier);

					Query.Select.Items.Add(new AqlSelectItem
					{
						Expression = AeExpression.Build(pathToBeValidated)
					});

					IsSingleProperty = true;
					break;
				// Entity sets and navigation properties extend both the name list and the FROM
				// path.
				default:
					var pathNode = segment.TranslateWith(transformer);
					var name = pathNode.Name;
					pathNodes.Add(name);
					path.Add(pathNode);
					break;
			}
		}
	}

	/// <summary>
	/// Builds one equality per key part, joined with AND; for example, Orders(Id=5,Line=2) yields
	/// Id = 5 And Line = 2 on the addressed entity.
	/// </summary>
	private void AddToWhereClause(KeySegment ks, List<string> pathNodes)
	{
		//  validate
		var pathToBeValidated = new ObjectPath(pathNodes);
		var meta = DataModelInfo.GetMetaObjectTree(pathNodes[0]);
		pathToBeValidated.Validate(meta, meta.Name, true);
		IsSingleEntity = true;

		var whereClause = Query.Where.Condition;

		// The entity is resolved from the whole path, so a key after a navigation segment is
		// matched against the navigated entity's keys.
		var entityName = DataModelInfo.GetEntityNameForPath(pathNodes);
		var pks = DataModelInfo.GetPrimaryKeyFields(entityName).ToArray();
		foreach (var key in ks.Keys)
		{
			// A key name that is not a primary key field of the entity is rejected.
			var pk = pks.FirstOrDefault(item => item.Name == key.Key);
			if (pk is null)
			{
				throw new ODataException(
					string.Format(
						Localizable.Messages.ObjectP0DoesNotHaveAnyPrimaryKey.Text,
						pathNodes.Last()));
			}

			var path = new ObjectPath(pathToBeValidated, pk.Name);
			// String keys are wrapped in double quotes, so a key value abc becomes the constant
			// "abc".
			object value = pk.DataType == DataType.String
				? $"\"{key.Value}\""
				: key.Value;

			var equalExpr = new AeBinaryOp(AeBinaryOpType.Comparison, "=", AeIdentifier.Build(path),
				new AeConstant(value, pk.DataType));

			whereClause = whereClause is null
				? equalExpr
				: new AeBinaryOp(AeBinaryOpType.And, "And", whereClause, equalExpr);
		}

		Query.Where.Condition = whereClause;
	}
}
