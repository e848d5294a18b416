/*
 * Builds one pushdown SQL query for a dataflow action and keeps the flow document's maps pointing
 * at the columns that query produces. The constructor reads the action's item data, which may be a
 * database table, a SQL-query source or a staging table. From it, it seeds CurrentQuery's FROM,
 * WHERE and SELECT, the before/after statements (CDC locks, staging drops) and any
 * incremental-read filters. Each element added gets a key under Name, and its outgoing maps have
 * their Start rewritten to that key or alias, so downstream actions read it from this query. Join,
 * CopyStatements, SetQuery and the BuildMutableQuery overloads merge or wrap the query for later
 * actions. BuildQueryAction and GenerateQuery turn the result into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	[DebuggerDisplay("{GetType().Name} {Name}")]
	internal class PushdownActionInfo
	{
		/// <summary>
		/// Init prefixes Name with this for non-computed sources, and RerouteOutgoingMap tests for
		/// it to tell whether a map start already names a pushdown node.
		/// </summary>
		public const string STR_PdPrefix = "PD_";
		/// <summary>
		/// Replaced only through SetQuery; the copy constructor assigns the source's instance
		/// directly instead of building a new query.
		/// </summary>
		public SqlQuery CurrentQuery { get; private set; } = new SqlQuery();
		/// <summary>
		/// Receives the CDC time update and unlock, the staging-table drop, and statements merged
		/// in by CopyStatements, in the order they are added.
		/// </summary>
		public readonly PushdownSqlCommandList AfterStatements = new PushdownSqlCommandList();
		public readonly PushdownSqlCommandList BeforeStatements = new PushdownSqlCommandList();
		/// <summary>
		/// Keyed by the last '.'-node of a removed map's End path; Dictionary.Add throws on a
		/// repeated key.
		/// </summary>
		public readonly Dictionary<string, SqlExpression> DirectToDest = new Dictionary<string, SqlExpression>();
		/// <summary>
		/// Keys are "Name.column", or "Name.Output.column" for transformations (see
		/// GetElementName).
		/// </summary>
		public readonly PushdownElementDictionary Elements = new PushdownElementDictionary();
		/// <summary>
		/// Only ProcessIncrementalRead adds here, and only after it has stored a new maximum value
		/// in the file.
		/// </summary>
		public readonly List<IncrementalFile> IncrementalFiles = new List<IncrementalFile>();
		public readonly List<PushdownPersistedSequenceUpdate> Sequences = new List<PushdownPersistedSequenceUpdate>();
		public DatabaseInfo DbInfo;
		public DbLayout DbLayout;
		public string LastTableAlias;
		public TableInfo LastTableInfo;
		public string Name;
		public string SourceItemName;
		public TableInfo SourceTableInfo;
		/// <summary>
		/// Lazy cache behind MapsBySource; Join sets it back to null so the next lookup rebuilds it
		/// from the document's current maps.
		/// </summary>
		private IDictionary<string, FlowDocumentItemMap[]> _mapsBySource;
		private PushdownContext Context;
		public PushdownDynamicParametersList DynamicParametersInfo = new PushdownDynamicParametersList();

		private FlowDocumentItemAction SourceItem;

		public PushdownActionInfo(FlowDocumentItemAction source, PushdownContext context, DatabaseInfo dbInfo)
		{
			Init(source, context, dbInfo);
		}

		/// <summary>
		/// Elements are copied with the first '.'-node of each key swapped for the new name, e.g.
		/// "PD_Orders.Id" with newName "PD_Copy" becomes "PD_Copy.Id". DbLayout is cloned through
		/// XML serialization, but CurrentQuery and DynamicParametersInfo are the source's own
		/// references. Statements, Sequences, IncrementalFiles and DirectToDest start empty, and
		/// QueryStatus keeps its default.
		/// </summary>
		public PushdownActionInfo(PushdownActionInfo source, string newName = null)
		{
			var name = newName ?? source.Name;
			Name = name;
			Elements.AddRange(source.Elements.Select(item => new PushdownElement(item)
			{
				Key = item.Key.ReplaceNode(0, name, '.'),
			}));

			DbInfo = source.DbInfo;
			DbLayout = source.DbLayout?.CloneWithXmlSerialization();
			Context = source.Context;
			SourceTableInfo = source.SourceTableInfo;
			SourceItemName = source.SourceItemName;
			SourceItem = source.SourceItem;
			LastTableAlias = source.LastTableAlias;
			LastTableInfo = source.LastTableInfo;
			CurrentQuery = source.CurrentQuery;
			IsTransformation = source.IsTransformation;
			DynamicParametersInfo = source.DynamicParametersInfo;
		}

		/// <summary>
		/// SQL text of the current query for inspection; null when DbInfo is not set.
		/// </summary>
		public string CurrentQueryStringDebug => DbInfo?.GenerateSql(CurrentQuery);
		public IDictionary<string, FlowDocumentItemMap[]> MapsBySource => _mapsBySource ?? (_mapsBySource = Document.Maps.GetMapsBySource());

		private FlowDocument Document => Context.Document;

		public PushdownQueryStatus QueryStatus { get; private set; }

		/// <summary>
		/// Table and Mutable statuses mean columns can be added to the query as it is; the
		/// parameterless BuildMutableQuery returns early in that case and otherwise wraps the query
		/// in a derived table.
		/// </summary>
		public bool IsMutableQuery
		{
			get
			{
				switch (QueryStatus)
				{
					case PushdownQueryStatus.Table:
					case PushdownQueryStatus.Mutable:
						return true;

					default:
						return false;
				}
			}
		}

		/// <summary>
		/// True unless the action's template type is Source or its template name is "StagingTable";
		/// GetPath, GetElementName, GetNewPath and the map-rerouting code use it to decide whether
		/// paths carry the Output node.
		/// </summary>
		public bool IsTransformation { get; private set; }

		private IDbProvider Provider => DbInfo.GetProvider();

		private void Init(FlowDocumentItemAction source, PushdownContext context, DatabaseInfo dbInfo)
		{
			SourceItem = source;
			SourceItemName = source.Name;
			DbInfo = dbInfo;
			Context = context;
			LastTableAlias = Name;
			// Computed sources keep their own name; every other source is renamed, e.g. "Orders"
			// becomes "PD_Orders".
			Name = SourceItem.IsPushdownComputedSource() ? SourceItemName : STR_PdPrefix + SourceItemName;

			// The cast throws InvalidCastException for item data without a layout. Database,
			// SQL-query and staging items keep their layout through an "as DbLayout" cast, which
			// yields null if the layout is another type; other layouts are converted for the
			// target provider.
			var itemData = (DataflowItemDataWithLayout)source.ItemData;
			DbLayout = ((itemData is DataflowItemDataSourceDatabase ||
				itemData is DataflowItemDataSourceSqlQuery ||
				itemData is DataflowItemDataStagingTable)
				? itemData.Layout as DbLayout
				: new LayoutConverter().CreateDbLayout(itemData.Layout, dbInfo.DataProvider));

			IsTransformation = source.TemplateType != FlowActionTemplateType.Source &&
				source.ActionTemplateName != "StagingTable";

			// For any other item data type the query stays empty and QueryStatus keeps its default
			// value.
			switch (source.ItemData)
			{
				case DataflowItemDataSourceDatabase dbSource:
					SourceTableInfo = dbSource.TableInfo;
					LastTableInfo = SourceTableInfo;
					ProcessTable(source);
					// The strategy is a single value, so at most one of the AuditFieldWithoutFile,
					// AuditFields and TriggerCDC branches adds a filter.
					if(dbSource.DbLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.AuditFieldWithoutFile)
					{
						ProcessIncrementalReadWithoutFile(dbSource);
					}

					if (dbSource.DbLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.AuditFields)
					{
						ProcessIncrementalRead(dbSource);
					}
					else if (dbSource.DbLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.TriggerCDC)
						ProcessTriggerCDCReadForDatabase(dbSource);

					break;

				case DataflowItemDataSourceSqlQuery sqlQuery:
					// Fields are registered before the FROM is set; AddFields only touches select
					// items, elements and maps.
					AddFields();

					if(sqlQuery.DbLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.AuditFieldWithoutFile)
					{
						ProcessIncrementalReadWithoutFileForSqlQuery(sqlQuery);
					}
					else if(sqlQuery.DbLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.TriggerCDC)
					{
						ProcessTriggerCDCReadForDataModel(sqlQuery);
					}

					var sqlSnippet = new SqlSnippet
					{
						Text = sqlQuery.SqlStatement,
					};

					// Wraps the user's SQL as a derived table aliased with SourceItemName, the
					// same alias AddFields puts on each column.
					CurrentQuery.From.Table = new SqlDerivedTable(sqlSnippet, SourceItemName);
					// The query is already a derived-table select, so later columns can be added
					// without wrapping it again.
					QueryStatus = PushdownQueryStatus.Mutable;
					break;

				case DataflowItemDataStagingTable stagingTable:
					// Statements recorded for the staging table's own pushdown are carried over
					// before the drop is appended, so the drop ends up after them.
					LastTableInfo = SourceTableInfo = stagingTable.TableInfo;
					if (stagingTable.PushdownExecutionInfo != null)
					{
						BeforeStatements.AddRange(stagingTable.PushdownExecutionInfo.BeforeStatements);
						AfterStatements.AddRange(stagingTable.PushdownExecutionInfo.AfterStatements);
					}

					ProcessTable(source);
					stagingTable.CanPushdown = false;
					var dropTableScript = new SqlSnippet(DbInfo.GetProvider().GetDropTableScript(stagingTable.TableInfo));
					AfterStatements.Add(new SqlCommandWithDescription(dropTableScript, string.Format(Strings.DroppingStagingTableP0, stagingTable.TableInfo.FullName)));
					break;
			}
		}

		/// <summary>
		/// CDC for a SQL-query source only brackets the query with statements: a lock before, then
		/// a time update and an unlock after, in that order. No WHERE filter is added here, and the
		/// upper time comes from the reader options. Construction fails with DbProviderException if
		/// the provider reports the table as already running.
		/// </summary>
		private void ProcessTriggerCDCReadForDataModel(DataflowItemDataSourceSqlQuery sqlQuery)
		{
			var cdcInfo = new CdcProviderOptions
			{
				Table = sqlQuery.DbLayout.DbInfo.TableInfo,
				DbInfo = DbInfo,
				UpperTime = sqlQuery.DbLayout.ReaderOptions.CdcInfo.CurrentRunMaxTime
			};

			var cdc = DbInfo.GetProvider().CreateCdcProvider(cdcInfo);

			if (cdc.IsTableAlreadyRunning())
				throw new DbProviderException(Messages.CDCTableIsAlreadyInProgress.Text);

			BeforeStatements.Add(
				new SqlCommandWithDescription(
					cdc.SetTableLock(true),
					Strings.LockingCdcTable));

			var updateQuery = cdc.GenerateUpdateTimeQuery();

			AfterStatements.Add(
				new SqlCommandWithDescription(
					updateQuery,
					Strings.UpdatingCdcTable));

			AfterStatements.Add(
				new SqlCommandWithDescription(
					cdc.SetTableLock(false),
					Strings.UnlockingCdcTable));
		}

		/// <summary>
		/// CDC for a table source sets the lower and upper times from the provider before building
		/// the filter. The filter is skipped only when a full load is requested and this is the
		/// first run. The same lock, update and unlock statements are added as for a SQL-query
		/// source.
		/// </summary>
		private void ProcessTriggerCDCReadForDatabase(DataflowItemDataSourceDatabase dbSource)
		{
			var cdcInfo = new CdcProviderOptions
			{
				Table = dbSource.DbLayout.DbInfo.TableInfo,
				Columns = dbSource.DbLayout.PrimaryKey.ToArray(),
				SourceTableAlias = SourceItemName,
				DbInfo = DbInfo,
			};

			var cdc = DbInfo.GetProvider().CreateCdcProvider(cdcInfo);

			if (cdc.IsTableAlreadyRunning())
				throw new DbProviderException(Messages.CDCTableIsAlreadyInProgress.Text);

			cdc.LowerTime = cdc.GetLastRunCdcValue();
			cdc.UpperTime = cdc.GetMaxCdcValue();

			if (!dbSource.DbLayout.ReaderOptions.PerformFullLoad || !cdc.IsFirstRun())
				CurrentQuery.Where.AddBinaryExpression(null, new SqlSubquery(cdc.GenerateCdcQuery()), SqlBinaryOperatorType.And);

			BeforeStatements.Add(
				new SqlCommandWithDescription(
					cdc.SetTableLock(true),
					Strings.LockingCdcTable));

			var updateQuery = cdc.GenerateUpdateTimeQuery();

			AfterStatements.Add(
				new SqlCommandWithDescription(
					updateQuery,
					Strings.UpdatingCdcTable));

			AfterStatements.Add(
				new SqlCommandWithDescription(
					cdc.SetTableLock(false),
					Strings.UnlockingCdcTable));
		}

		/// <summary>
		/// When a last-read value exists, rows are limited to the increment column above it, e.g.
		/// 100 gives "alias.Column &gt; 100". Without a value, the constant 1 = 2 condition is
		/// added with an explanatory SQL comment, so the query returns no rows.
		/// </summary>
		private void ProcessIncrementalReadWithoutFileForSqlQuery(DataflowItemDataSourceSqlQuery sqlQuery)
		{
			var incrementTransferField = sqlQuery.DbLayout.ReaderOptions.IncrementalTransferFieldName;
			var field = (DbLayoutField)sqlQuery.Layout.Fields[incrementTransferField];
			var lastReadFieldValue = sqlQuery.DbLayout.ReaderOptions.LastIncrementalReadFieldValue;

			if (lastReadFieldValue != null)
			{
				CurrentQuery.Where.AddBinaryExpression(new SqlColumn(field.ColumnName, LastTableAlias), lastReadFieldValue,
					SqlBinaryOperatorType.GreaterThan);
				return;
			}

			var constantCondition = new SqlBinaryOperator()
			{
				Left = new SqlConstant(1),
				Right = new SqlConstant(2),
				Operator = SqlBinaryOperatorType.Equal,
				Comment = new SqlComment(Strings.ThisIsAddedIfNoRecordsWereFoundInSource)
			};

			CurrentQuery.Where.AddExpression(constantCondition);
		}

		/// <summary>
		/// Same filtering as the SQL-query variant, applied to a database table's layout and reader
		/// options.
		/// </summary>
		private void ProcessIncrementalReadWithoutFile(DataflowItemDataSourceDatabase dbSource)
		{
			var incrementTransferField = dbSource.DbLayout.ReaderOptions.IncrementalTransferFieldName;
			var field = (DbLayoutField)dbSource.Layout.Fields[incrementTransferField];
			var lastReadFieldValue = dbSource.DbLayout.ReaderOptions.LastIncrementalReadFieldValue;

			if (lastReadFieldValue != null)
			{
				CurrentQuery.Where.AddBinaryExpression(new SqlColumn(field.ColumnName, LastTableAlias), lastReadFieldValue,
					SqlBinaryOperatorType.GreaterThan);
				return;
			}

			var constantCondition = new SqlBinaryOperator()
			{
				Left = new SqlConstant(1),
				Right = new SqlConstant(2),
				Operator = SqlBinaryOperatorType.Equal,
				Comment = new SqlComment(Strings.ThisIsAddedIfNoRecordsWereFoundInSource)
			};

			CurrentQuery.Where.AddExpression(constantCondition);
		}

		/// <summary>
		/// Reads the previous maximum from the incremental file unless a full load is requested,
		/// then runs SELECT MAX(column) against the source with NOLOCK while this object is being
		/// built. With last value 100 and maximum 250, the filter becomes Column &gt; 100 AND
		/// Column &lt;= 250, and 250 is stored in the file. If there is no last value and the table
		/// is empty, 1 = 2 is added instead.
		/// </summary>
		private void ProcessIncrementalRead(DataflowItemDataSourceDatabase dbSource)
		{
			var incrementTransferField = dbSource.DbLayout.ReaderOptions.IncrementalTransferFieldName;
			var field = (DbLayoutField)dbSource.Layout.Fields[incrementTransferField];
			var incrementalFile = new IncrementalFile(dbSource.DbLayout);
			var lastReadFieldValue = dbSource.DbLayout.ReaderOptions.PerformFullLoad
				? null
				: incrementalFile.GetLastRunIncrementalFieldValue();

			if (lastReadFieldValue != null)
			{
				CurrentQuery.Where.AddBinaryExpression(new SqlColumn(field.ColumnName, LastTableAlias), lastReadFieldValue,
					SqlBinaryOperatorType.GreaterThan);
			}

			var query = new SqlQuery
			{
				From = { Table = GetTableInfo() }
			};

			query.From.AddHints("NOLOCK");

			var maxFunction = new SqlFunction { Name = "MAX" };
			maxFunction.Parameters.Add(new SqlColumn(field.ColumnName));
			query.Select.SelectItems.Add(new SqlSelectItemExpression(maxFunction, true));

			// A null MAX falls back to the last value, giving Column > v AND Column <= v, which
			// selects nothing.
			var maxValue = Provider.ExecuteScalar(DbInfo.GenerateSql(query), DbInfo) ?? lastReadFieldValue;
			if (maxValue != null)
			{
				CurrentQuery.Where.AddBinaryExpression(new SqlColumn(field.ColumnName, LastTableAlias), maxValue,
					SqlBinaryOperatorType.LessThanOrEqual);
				incrementalFile.SetMaxIncrementalFieldValue(maxValue);
				IncrementalFiles.Add(incrementalFile);

			}
			else
			{
				var constantCondition = new SqlBinaryOperator()
				{
					Left = new SqlConstant(1),
					Right = new SqlConstant(2),
					Operator = SqlBinaryOperatorType.Equal,
					Comment = new SqlComment(Strings.ThisIsAddedIfNoRecordsWereFoundInSource)
				};

				CurrentQuery.Where.AddExpression(constantCondition);
			}
		}

		internal SqlExpression PushdownDetached(
			ExpressionToSqlConverterSettings settings, string name, SqlExpression[] args)
		{
			return Context.PushdownDetached(settings, name, args);
		}

		/// <summary>
		/// The layout cast throws unless the item's layout is a DbLayout. A whitespace-only WHERE
		/// clause is ignored; otherwise it is added as a raw snippet before the FROM and fields are
		/// set.
		/// </summary>
		private void ProcessTable(FlowDocumentItemAction source)
		{
			var d = (DataflowItemDataWithLayout)source.ItemData;
			var dbItemData = (DbLayout)d.Layout;

			if (!string.IsNullOrWhiteSpace(dbItemData.ReaderOptions.WhereClause))
				CurrentQuery.Where.AddSnippet(dbItemData.ReaderOptions.WhereClause);

			var selectedTable = GetTableInfo();
			CurrentQuery.From = new SqlFrom
			{
				Table = selectedTable
			};

			CurrentQuery.From.AddHints("NOLOCK");

			AddFields();
			QueryStatus = PushdownQueryStatus.Table;
		}

		/// <summary>
		/// The alias matches the TableAlias that AddFields and the incremental filters use. The
		/// database name falls back to DbInfo's when the table info has none.
		/// </summary>
		private SqlTable GetTableInfo()
		{
			var tableInfo = new SqlTable(SourceTableInfo)
			{
				Alias = SourceItemName,
				IsStaging = SourceTableInfo.TableType == TableObjectTypes.StagingTable
			};

			if (tableInfo.Database == null)
				tableInfo.Database = DbInfo.Database;

			return tableInfo;
		}

		/// <summary>
		/// Only layout fields that have maps leaving their path become elements and select items,
		/// so unmapped columns are not queried. After all fields are added, user anchors are moved
		/// to this info's name.
		/// </summary>
		private void AddFields()
		{
			foreach (DbLayoutField metaField in DbLayout.Fields)
			{
				var path = GetPath(metaField);

				// Uses the context's map index, not this object's MapsBySource cache.
				if (Context.MapsBySource.TryGetValue(path, out var maps))
				{
					var column = new SqlColumn
					{
						Name = metaField.ColumnName,
						TableAlias = SourceItemName
					};

					var pushdownElement = new PushdownElement
					{
						Path = path,
						Expression = column,
						MetaElement = metaField,
						ColumnName = Context.CreateAliasForPath(path, DbInfo.GetProvider())
					};

					AddPushdownElementAndRerouteMaps(maps, pushdownElement);
				}
			}

			ReRouteOutgoingAnchors();
		}

		/// <summary>
		/// Only UserAnchor maps leaving the source action are moved; data maps are rerouted per
		/// element elsewhere.
		/// </summary>
		private void ReRouteOutgoingAnchors()
		{
			Document.Maps.GetAllOutgoingForAction(SourceItemName, false).ForEach(mp =>
			{
				if (mp.MapLinkType == MapType.UserAnchor)
					mp.Start = Name;
			});
		}

		/// <summary>
		/// For example, field "Id" of source "Orders" gives "Orders.Id", or "Orders.Output.Id" when
		/// the action is a transformation.
		/// </summary>
		private string GetPath(DbLayoutField field)
		{
			if (IsTransformation)
				return $"{SourceItemName}.{CoreConstants.Output}.{field.Name}";

			return SourceItemName + "." + field.Name;
		}

		/// <summary>
		/// Elements are replaced only when a sequence is given, and an empty one clears them. Any
		/// status other than Table drops LastTableInfo.
		/// </summary>
		public void SetQuery(SqlQuery query, string lastTableAlias, PushdownQueryStatus status,
			IEnumerable<PushdownElement> elements = null)
		{
			CurrentQuery = query;
			if (elements != null)
			{
				Elements.Clear();
				Elements.AddRange(elements);
			}

			LastTableAlias = lastTableAlias;
			if (status != PushdownQueryStatus.Table)
				LastTableInfo = null;

			QueryStatus = status;
		}

		/// <summary>
		/// Follows the map ending at endElement back to its start. The start expression is wrapped
		/// in a conversion when the provider declares one from the start's data type to the
		/// destination's.
		/// </summary>
		internal SqlExpression GetStartExpression(string endElement)
		{
			var element = GetStartElement(endElement);

			var end = Document.GetDestinationElement(endElement);
			
			return Convert(element.Expression, element.MetaElement.DataType, end.DataType);
		}

		internal string GetStartColumn(string endElement, bool throwError = true)
		{
			return GetStartElement(endElement, throwError)?.ColumnName;
		}

		/// <summary>
		/// Lookup order is: context parameters and singletons, then the map's start element. If no
		/// map ends at the path, the path itself is tried as an element, which must have an
		/// expression. On failure it throws only when throwError is set, otherwise it returns null.
		/// </summary>
		internal PushdownElement GetStartElement(string endElement, bool throwError = true)
		{
			if (Context.ContextParametersAndSingletons.TryGetValue(endElement, out var contextOrSingleton))
				return contextOrSingleton;

			var startElementPath = Context.Document.Maps[endElement]?.Start;

			if (startElementPath == null)
			{
				var pd = GetElement(endElement, false);
				if (pd?.Expression != null)
					return pd;

				if (throwError)
					throw new TransferException(
						string.Format(Messages.ElementP0IsNotMappedToAnySourceElement.Text, endElement));

				return null;
			}

			return GetElement(startElementPath);
		}

		/// <summary>
		/// Context parameters and singletons take precedence over this query's own elements with
		/// the same path.
		/// </summary>
		public PushdownElement GetElement(string elementPath, bool throwError = true)
		{
			if (Context.ContextParametersAndSingletons.TryGetValue(elementPath, out var contextOrSingleton))
				return contextOrSingleton;

			if (Elements.TryGetValueEx(elementPath, out var pd))
				return pd;

			if (throwError)
				throw new TransferException(string.Format(Messages.ElementP0NotFound1.Text, elementPath));

			return null;
		}

		/// <summary>
		/// With column aliases the item selects only the bare alias, for use over a derived table;
		/// otherwise it selects the element's expression under its alias.
		/// </summary>
		public SqlSelectItem GetSelectItem(FlowDocumentItemMap map, bool useColumnAliases = false)
		{
			if (map.ContextOrSingleton != null)
				return new SqlSelectItemExpression(map.ContextOrSingleton.Expression, map.ContextOrSingleton.ColumnName);

			var pageElement = GetElement(map.Start);

			if (useColumnAliases)
				return new SqlSelectItemColumn
				{
					Column = new SqlColumn
					{
						Name = pageElement.ColumnName
					}
				};
			
			return new SqlSelectItemExpression(pageElement.Expression, pageElement.ColumnName);
		}

		/// <summary>
		/// Does nothing when no map leaves startPath.
		/// </summary>
		private void RerouteOutgoingMaps(string startPath, string firstNode = null, bool firstPushedIsTransformation = false)
		{
			if (!MapsBySource.TryGetValue(startPath, out var maps))
				return;

			foreach (var map in maps)
			{
				RerouteOutgoingMap(map, firstNode, firstPushedIsTransformation);
			}
		}

		private void RerouteOutgoingMap(FlowDocumentItemMap map, string firstNode, bool firstPushedIsTransformation)
		{
			var first = firstNode ?? Name;

			// A start already under a PD_ node keeps its column part with its first node swapped,
			// e.g. "PD_Orders.ID" with first "PD_Join" becomes "PD_Join.ID". Other starts are
			// rebuilt from the alias of the old path.
			map.Start = map.Start.StartsWith(STR_PdPrefix) ? map.Start.ReplaceNode(0, first, '.') : BuildMap(map, first, firstPushedIsTransformation);
		}

		private string BuildMap(FlowDocumentItemMap map, string first, bool firstPushedIsTransformation)
		{
			// The Output node is added only when exactly one of this action and the pushed action
			// is a transformation.
			if (IsTransformation ^ firstPushedIsTransformation)
				return $"{first}.{CoreConstants.Output}.{Context.CreateAliasForPath(map.Start, DbInfo.GetProvider())}";
			
			return first + "." + Context.CreateAliasForPath(map.Start, DbInfo.GetProvider());
		}

		/// <summary>
		/// Merges another pushdown into this query: its statements, joins, WHERE expression and
		/// dynamic-parameter actions are appended. Each of its elements is re-keyed under this
		/// info's name, selected here, and has its outgoing maps rerouted. The joined info's
		/// element objects are changed in place.
		/// </summary>
		public void Join(PushdownActionInfo pdActionInfo)
		{
			CopyStatements(pdActionInfo);
			CurrentQuery.AddJoinRange(pdActionInfo.CurrentQuery.Joins.Joins);
			if (pdActionInfo.CurrentQuery.Where.Expression != null)
				CurrentQuery.Where.AddExpression(pdActionInfo.CurrentQuery.Where.Expression);

			if (pdActionInfo.CurrentQuery.Where.DynamicParamActions != null)
				CurrentQuery.Where.AddRangeDynamicAction(pdActionInfo.CurrentQuery.Where.DynamicParamActions);

			DynamicParametersInfo?.Concat(pdActionInfo.DynamicParametersInfo);
			// The map cache is cleared before rerouting so lookups see the document's current
			// maps.
			_mapsBySource = null;

			foreach (var kid in pdActionInfo.Elements)
			{
				var first = GetJoiningRouting(pdActionInfo.IsTransformation);
				var oldPath = kid.Key;
				kid.Key = kid.Key.ReplaceNode(0, first, '.');
				Elements.Add(kid);
				CurrentQuery.Select.SelectItems.Add(new SqlSelectItemExpression(kid.Expression, kid.ColumnName));
				RerouteOutgoingMaps(oldPath, first, pdActionInfo.IsTransformation);
			}
		}

		/// <summary>
		/// Returns Name when both actions are transformations or neither is, otherwise Name plus
		/// the Output node.
		/// </summary>
		private string GetJoiningRouting(bool firstPushedAction)
		{
			if (!(IsTransformation ^ firstPushedAction))
				return Name;

			return Name + ".Output";
		}

		/// <summary>
		/// Appends to the existing lists, so this info's own statements stay ahead of the copied
		/// ones.
		/// </summary>
		public void CopyStatements(PushdownActionInfo pdActionInfo)
		{
			BeforeStatements.AddRange(pdActionInfo.BeforeStatements);
			AfterStatements.AddRange(pdActionInfo.AfterStatements);
			Sequences.AddRange(pdActionInfo.Sequences);
			IncrementalFiles.AddRange(pdActionInfo.IncrementalFiles);
		}

		/// <summary>
		/// Adds the element under the given key without a select item or any map rerouting.
		/// </summary>
		public void Add(string key, PushdownElement value)
		{
			value.Key = key;
			Elements.Add(value);
		}

		/// <summary>
		/// Returns early only when there are no maps and no expression. With an expression but no
		/// maps, the element is still added and selected, and nothing is rerouted.
		/// </summary>
		public void AddElementAndRerouteMaps(string elementPath, IMetaElement metaElement, SqlExpression expression, bool isExpression = false)
		{
			if (!MapsBySource.TryGetValue(elementPath, out var maps) && expression == null)
				return;

			var pushdownElement = CreatePushdownElement(elementPath, metaElement, expression, isExpression);

			AddPushdownElementAndRerouteMaps(maps, pushdownElement);
		}

		public PushdownElement CreateAndAddPushdownElement(string elementPath, IMetaElement element,
			SqlExpression expression, bool isExpression = false)
		{
			var pushdownElement = CreatePushdownElement(elementPath, element, expression, isExpression);
			AddPushdownElement(pushdownElement);

			return pushdownElement;
		}

		/// <summary>
		/// The path is built on LastTableAlias, or on SourceItemName when that is null, plus the
		/// alias the context creates for elementPath.
		/// </summary>
		private PushdownElement CreatePushdownElement(string elementPath, IMetaElement metaElement, SqlExpression expression, bool isExpression)
		{
			var columnName = Context.CreateAliasForPath(elementPath, DbInfo.GetProvider());
			var path = (LastTableAlias ?? SourceItemName) + "." + columnName;

			var pushdownElement = new PushdownElement
			{
				Expression = expression,
				MetaElement = metaElement,
				Path = path,
				ColumnName = columnName,
				IsExpression = isExpression
			};
			return pushdownElement;
		}

		/// <summary>
		/// Maps are rerouted only for a newly added element; a duplicate key keeps the first
		/// element and leaves the maps unchanged.
		/// </summary>
		private void AddPushdownElementAndRerouteMaps(FlowDocumentItemMap[] maps, PushdownElement element)
		{
			var alreadyAdded = AddPushdownElement(element);

			if (alreadyAdded || maps == null)
				return;

			foreach (var map in maps)
			{
				RerouteOutgoingMaps(map.Start);
			}
		}

		/// <summary>
		/// Returns true when an element with the same key exists; nothing is then added to Elements
		/// or the SELECT.
		/// </summary>
		private bool AddPushdownElement(PushdownElement element)
		{
			element.Key = GetElementName(element);

			if (Elements.Contains(element.Key))
				return true;

			Elements.Add(element);
			CurrentQuery.Select.SelectItems.Add(new SqlSelectItemExpression(element.Expression, element.ColumnName));

			return false;
		}

		private string GetElementName(PushdownElement element)
		{
			if (IsTransformation)
				return $"{Name}.{CoreConstants.Output}.{element.ColumnName}";

			return Name + "." + element.ColumnName;
		}

		/// <summary>
		/// Only the first map leaving elementPath is handled, because of the break. Its destination
		/// column name (e.g. "Dest.Amount" gives "Amount") is bound to the expression, and the map
		/// is removed from the document.
		/// </summary>
		public void AddDirectToDestAndDeleteMap(string elementPath, SqlExpression expression)
		{
			if (!MapsBySource.TryGetValue(elementPath, out var maps) || maps.Length == 0)
				return;

			foreach (var map in maps)
			{
				DirectToDest.Add(map.End.GetLastNode('.'), expression);
				Document.Maps.Remove(map);
				break;
			}
		}

		/// <summary>
		/// Replaces the query action's layout fields with one per element, named by column alias,
		/// and stores the generated SQL. Name is switched to the action's name only after the SQL
		/// is generated; transformations are also marked and given transformation metadata.
		/// </summary>
		public void BuildQueryAction(FlowDocumentItemAction action, DatabaseInfo dbInfo)
		{
			var queryAction = (DataflowItemDataSourceSqlQuery)action.ItemData;
			var layout = (SqlQueryLayout)queryAction.Layout;
			CommonPushdownMethods.SetPushdownInfo(action, this);
			queryAction.DbInfo = dbInfo;
			layout.Fields.Clear();

			foreach (var element in Elements)
			{
				AddField(element, layout);
			}

			layout.SqlStatement = dbInfo.CreateSqlCodeGenerator(CurrentQuery).GenerateSql();
			Name = action.Name;
			
			if (IsTransformation)
			{
				queryAction.ActionRole = FlowActionRole.Transformation;
				queryAction.BuildTransformationMeta();
			}
		}

		/// <summary>
		/// A non-blank hint from the job options is set on CurrentQuery itself, so it stays for
		/// later generation as well.
		/// </summary>
		public string GenerateQuery(DatabaseInfo dbInfo, JobOptions options)
		{
			if (!string.IsNullOrWhiteSpace(options?.PushdownQueryHint))
			{
				CurrentQuery.QueryHints = new SqlQueryHints
				{
					Text = options.PushdownQueryHint
				};
			}

			return dbInfo.CreateSqlCodeGenerator(CurrentQuery).GenerateSql();
		}

		private void AddField(PushdownElement element, SqlQueryLayout layout)
		{
			var field = LayoutConverter.CreateDbLayoutField(element.MetaElement);
			field.Name = element.ColumnName;
			layout.Fields.Add(field);
		}

		/// <summary>
		/// Unless the query is already mutable or force is set, builds a new select over the chain
		/// item's layout. Each field takes its mapped source column under sourceAlias, or NULL if
		/// unmapped, and gets a unique alias. Maps leaving the field are repointed to that alias,
		/// and the result replaces the query and elements with LastTableAlias set to the chain
		/// item's name.
		/// </summary>
		public SqlQuery BuildMutableQuery(DataflowChainItemBase chainItem, string sourceAlias, bool force = false)
		{
			if (IsMutableQuery && !force)
				return CurrentQuery;

			var query = new SqlQuery();
			var elementList = new PushdownElementDictionary(StringComparer.InvariantCultureIgnoreCase);
			var itemData = (DataflowItemDataWithLayout)chainItem.Action.ItemData;

			// Appends a counter until the "item.alias" path is free in the case-insensitive list,
			// e.g. "Amount" taken gives "Amount1", then "Amount2".
			string BuildUniqueAlias(string columnAlias)
			{
				var n = 1;
				var alias = columnAlias;
				var path = itemData.Name + "." + columnAlias;

				while (elementList.Contains(path))
				{
					alias = $"{columnAlias}{n++}";
					path = itemData.Name + "." + alias;
				}

				return alias;
			}

			foreach (var field in itemData.Layout.Fields)
			{
				var path = itemData.Name + "." + field.Name;
				var map = Document.Maps[path];
				var originalAlias = Context.CreateAliasForPath(path, DbInfo.GetProvider());
				var expression = GetColumnExpression(chainItem, sourceAlias, map);
				var columnAlias = BuildUniqueAlias(originalAlias);
				var key = GetNewPath(itemData, columnAlias);

				var pushdownElement = new PushdownElement
				{
					Key = key,
					Path = key,
					Expression = expression,
					MetaElement = field,
					ColumnName = columnAlias
				};

				query.Select.SelectItems.Add(new SqlSelectItemExpression(expression, columnAlias));

				foreach (var mp in Context.GetMapsBySource(path))
				{
					mp.Start = itemData.Name + "." + columnAlias;
				}

				elementList.Add(pushdownElement);
			}

			SetQuery(query, chainItem.Name, PushdownQueryStatus.Mutable, elementList);
			return query;
		}

		private string GetNewPath(DataflowItemDataWithLayout itemData, string columnAlias)
		{
			if (!IsTransformation)
				return itemData.Name + "." + columnAlias;

			return $"{itemData.Name}.{CoreConstants.Output}.{columnAlias}";
		}

		/// <summary>
		/// Turns a non-mutable query into a derived table aliased SourceItemName. The outer query
		/// selects each element by its column alias, and each element's expression becomes that
		/// bare column; LastTableAlias is kept.
		/// </summary>
		public void BuildMutableQuery()
		{
			if (IsMutableQuery)
				return;

			var query = new SqlQuery();

			foreach (var element in Elements)
			{
				element.Expression = new SqlColumn(element.ColumnName);
				query.Select.SelectItems.Add(new SqlSelectItemExpression(element.Expression, element.ColumnName));
			}

			query.From.Table = new SqlDerivedTable(CurrentQuery, SourceItemName);

			SetQuery(query, LastTableAlias, PushdownQueryStatus.Mutable);
		}

		private SqlExpression GetColumnExpression(DataflowChainItemBase chainItem, string sourceAlias, FlowDocumentItemMap map)
		{
			// joins have LEFT_ and RIGHT_ prefixes for source columns
			if (chainItem.Action.ItemData is DataflowItemDataRelationalJoin)
				return GetColumnExpressionJoin(map);

			// A field with no map is selected as NULL; otherwise it is the start element's alias
			// qualified by sourceAlias.
			return map == null
				? new SqlNull()
				: new SqlColumn
				{
					Name = GetElement(map.Start).ColumnName,
					TableAlias = sourceAlias
				};
		}

		/// <summary>
		/// A context parameter or singleton yields its expression directly; any other start element
		/// is qualified with RIGHT_ or LEFT_ according to IsJoinRhs.
		/// </summary>
		private SqlExpression GetColumnExpressionJoin(FlowDocumentItemMap map)
		{
			if (map == null)
				return new SqlNull();

			if (Context.ContextParametersAndSingletons.TryGetValue(map.Start, out var contextOrSingleton))
				return contextOrSingleton.Expression;

			var element = GetElement(map.Start);

			return new SqlColumn
			{
				Name = element.ColumnName,
				TableAlias = element.IsJoinRhs ? "RIGHT_" : "LEFT_"
			};
		}

		private SqlExpression Convert(SqlExpression expression, DataType current, DataType target)
		{
			var provider = DbInfo.GetProvider();

			var pdInfo = provider.PushdownInfo;
			// Leaves the expression unchanged when the provider has no pushdown info or declares
			// no explicit conversion between the two types.
			if (pdInfo == null || !pdInfo.ExplicitConversionExists(current, target))
				return expression;

			return pdInfo.Convert(expression, current, target);
		}
	}
}
