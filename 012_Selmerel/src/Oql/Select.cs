using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom;

using Selmerel.Core;

namespace Selmerel.Oql
{
	/// <summary>
	/// Select provides methods to provide a select instruction.
	/// </summary>
	internal class Select
	{
		/// <summary>
		/// Each list below is filled by the Build methods and read in order when the SQL or the
		/// object form of the query is produced.
		/// </summary>
		public ColumnList Columns		= new ColumnList();
		public TableList  Tables		= new TableList();
		public JoinList   Joins			= new JoinList();
		public ArrayList  Filters		= new ArrayList();
		public ArrayList  OrderBys		= new ArrayList();
		public ArrayList  Subqueries	= new ArrayList();

		private readonly DataModelContext Context;

		/// <summary>
		/// A subquery selects "*" instead of named columns, so its result is only tested by EXISTS.
		/// </summary>
		public bool		IsSubquery	= false;
		/// <summary>
		/// Level is the hop number; it is passed to the alias and column lookups so the same tree
		/// gives distinct names on each hop.
		/// </summary>
		public int		Level;		// Number of hops
		public Select	NextLevel;	// Next hop in chain
		public Select	PreviousLevel;	// Previous hop in chain

		/// <summary>
		/// Construct a select
		/// </summary>
		public Select(DataModelContext context)
		{
		    this.Context = context;
		}

		private DataProviderType aDatabaseType => Context.DataProviderType;

		/// <summary>
		/// Creates the select, a query string which can be passed on to an OleDBCommand instance.
		/// </summary>
		/// <returns></returns>
		public string GetQueryString(DataProviderType aDatabaseType)
		{
			return GetQueryString(aDatabaseType, 1);
		}

		public string ToString(int level)
		{
			return ToString(level, 0);
		}

		/// <summary>
		/// Constructs SQL for query filters
		/// </summary>
		/// <param name="tree">Query</param>
		public void BuildFilterQuery(FamilyTree tree)
		{
			this.AddTable(tree);

			if (tree.MemberType != MemberType.Context)
				this.AddJoin(tree);

			foreach (FamilyTree aRelative in tree.Relatives)
			{
				switch (aRelative.MemberType)
				{
					case MemberType.Element:
						if (aRelative.IsFilterElement)
							AddFilterElement(aRelative);
						break;

					case MemberType.Child:
						if (aRelative.HasFilterElements)
							AddChild(aRelative);
						break;

					case MemberType.Referenced:
						if (aRelative.HasFilterElements)
							AddParent(aRelative);
						break;

				}
			}
		}

		/// <summary>
		/// Stores a child tree.
		/// </summary>
		/// <param name="tree"></param>
		public void AddChild(FamilyTree tree)
		{
			// Each child that carries filters becomes its own EXISTS subquery, so a parent row
			// matches when at least one child row matches, without the rows being multiplied.
			Select subQuery = new Select(Context);
			subQuery.IsSubquery = true;
			subQuery.BuildFilterQuery(tree);
			Subqueries.Add(subQuery);
		}

		/// <summary>
		/// Stores a join in tree.
		/// </summary>
		/// <param name="tree"></param>
		public void AddJoin(FamilyTree tree)
		{
			// A relative that carries filter elements must match, so it is joined with an equi
			// join; otherwise an outer join keeps rows that have no match.
			JoinType joinType = tree.HasFilterElements ? JoinType.Equi : JoinType.ParentOuter;
			Join anOqlJoin = new Join(tree, joinType);
			Joins.AddIfNotInList(anOqlJoin);
		}

		/// <summary>
		/// Stores a super join in tree.
		/// </summary>
		/// <param name="tree"></param>
		public void AddSuperJoin(FamilyTree tree)
		{
			JoinType joinType = JoinType.SuperQuery;
			Join anOqlJoin = new Join(tree, joinType);
			Joins.AddIfNotInList(anOqlJoin);
		}

		/// <summary>
		/// Stores a parent tree.
		/// </summary>
		/// <param name="tree"></param>
		public void AddParent(FamilyTree tree)
		{
			// A parent is folded into this same select rather than a subquery, because each row
			// has at most one parent row to join.
			BuildFilterQuery(tree);
		}

		/// <summary>
		/// Stores a table in the dataModel to SQL.
		/// </summary>
		/// <param name="tree"></param>
		public void AddTable(FamilyTree tree)
		{
			Table aTable = new Table(tree);
			Tables.AddIfNotInList(aTable);
		}

		/// <summary>
		/// Stores a filter element.
		/// </summary>
		/// <param name="tree"></param>
		public void AddFilterElement(FamilyTree tree)
		{
			// The returned table is not used.
			tree.Previous.GetTable(0);
			this.Filters.Add(new OqlFilter(tree, "  ", tree.FilterValue, tree.FilterDataType));
		}

		/// <summary>
		/// Collects result columns of this tree and of its parents, recursing only through parent
		/// members; child result elements come in through joins instead.
		/// </summary>
		private void GetElements(FamilyTree tree)
		{
			foreach (FamilyTree aRelative in tree.Relatives)
			{
				if (aRelative.IsElement && aRelative.IsResultElement)
				{
					Column aColumn = new Column(aRelative);
					Columns.AddIfNotInList(aColumn);
					Table aTable = new Table(tree);
					Tables.AddIfNotInList(aTable);
				}
				else if (aRelative.MemberType == MemberType.Referenced)
					GetElements(aRelative);
			}
		}

		/// <summary>
		/// Walks every relationship below the tree depth-first, so joins are listed parent before
		/// descendant, in the order the FROM clause needs them.
		/// </summary>
		private void GetJoins(FamilyTree tree)
		{
			foreach (FamilyTree aRelative in tree.Relatives)
			{
				if (aRelative.Relationship != null)
				{
					Join aJoin = null;

					// One-to-many from this side means a child table; any other relationship is
					// joined as a parent outer join.
					if (aRelative.Relationship.Cardinality == RelationshipCardinality.OneToMany)
					{
						aJoin = new Join(aRelative, JoinType.ChildOuter);
					}
					else if (aRelative.MemberType == MemberType.Referenced) //i.e this is a Join to the parent table - from the Many table
					{
						aJoin = new Join(aRelative, JoinType.ParentOuter);
					}
					else //cannot be a parent join, not many-to-one, can be one-to-one or many-to-many or just a many-to-many
					{
						aJoin = new Join(aRelative, JoinType.ParentOuter);
					}

					if (aJoin != null)
						Joins.AddIfNotInList(aJoin);

					GetJoins(aRelative);
				}
			}
		}

		/// <summary>
		/// Constructs SQL that retrieves query results.
		/// </summary>
		/// <param name="tree">Query</param>
		public void BuildResultQuery(FamilyTree tree)
		{
			GetElements(tree);
			GetJoins(tree);
		}

		/// <summary>
		/// Gets <tt>indentLevel</tt> number of tabs.
		/// </summary>
		/// <param name="indentLevel"></param>
		/// <returns></returns>
		private string GetTabs(int indentLevel)
		{
			string textBuffer = "";

			for (int z = 0; z < indentLevel; z++)
				textBuffer += "    ";

			return textBuffer;
		}

		/// <summary>
		/// Produces a readable dump of the select and of every later hop in the NextLevel chain,
		/// each hop with level increased by one.
		/// </summary>
		private string ToString(int level, int indentLevel)
		{
			string textBuffer = GetTabs(indentLevel);

			textBuffer += "<Select IsSubquery : ";
			textBuffer += (this.IsSubquery) ? "Y" : "N";
			textBuffer += "\n";

			foreach (Table aTable in this.Tables)
				textBuffer += aTable.ToString(level, indentLevel);

			foreach (Column aColumn in this.Columns)
				textBuffer += aColumn.ToString(level, indentLevel);

			foreach (Join aJoin in this.Joins)
				textBuffer += aJoin.ToString(level, indentLevel);

			foreach (OqlFilter aFilter in this.Filters)
				textBuffer += aFilter.ToString(level, indentLevel);

			foreach (Select select in this.Subqueries)
				textBuffer += select.ToString(level, indentLevel);

			textBuffer += GetTabs(indentLevel) + ">";
			textBuffer += "\n";

			if (NextLevel != null)
				textBuffer += NextLevel.ToString(level + 1, indentLevel);

			return textBuffer;
		}

		private string GetQueryString(DataProviderType aDatabaseType, int level)
		{
			// The clauses are built separately and joined in SQL order: SELECT, FROM with joins,
			// WHERE with EXISTS, ORDER BY.
			string strSelect = GetSelectClause(aDatabaseType, level);
			string strFrom	 = GetFromClause(level);
			string strWhere  = GetWhereClause(level);
			string strOrder	 = GetOrderBy(level);

			return strSelect + strFrom + strWhere + strOrder;
		}

		private void AddOrderBy(ArrayList orderByList)
		{
			for (int z = 0; z < orderByList.Count; z++)
				OrderBys.Add(orderByList[z]);
		}

		/// <summary>
		/// Gets the select clause for the SQL.
		/// </summary>
		/// <returns></returns>
		private string GetSelectClause(DataProviderType aDatabaseType, int nLevel)
		{
			string strTabs = GetTabs(1);
			string strSelect = "SELECT ";

			if (this.IsSubquery == true)
				strSelect += "* ";
			else
			{
				int columnCount = 0;

				for (int z = 0; z < Columns.Count; z++)
				{
					Column aColumn = (Column)this.Columns[z];

					// On the last hop, columns whose tree is marked IsMissingFK are left out of
					// the select list.
					if (NextLevel == null && aColumn.Tree.IsMissingFK)
					{
						continue;
					}

					//we need for a child to reference the info of its parent (within its own subquery),
					//we need for a column from a table in an right side query, to reference a column in a left side query.
					int levelForElement = aColumn.IsFromPreviousLevel ? nLevel : 0;

					if (columnCount > 0)
						strSelect += ",\n" + strTabs;

					//if its the right level, select from the left side query
					strSelect +=BuildName(aColumn.GetTableAlias(levelForElement),aColumn.GetColumn(levelForElement));

					// Only columns at level 0 get a column alias.
					if (levelForElement == 0)
					{
						strSelect += BuildName(aColumn.GetColumnAlias(levelForElement));
					}
					columnCount++;
				}
			}

			strSelect += "\n";
			return strSelect;
		}

		/// <summary>
		/// Gets the forming clause. Error will be generated if null or no elements present.
		/// </summary>
		/// <returns></returns>
		public string GetFromClause(int nLevel)
		{
			string strFrom = string.Empty;
			string strTabs = GetTabs(1);

			//build from part from clause
			strFrom += "FROM \n" + strTabs;

			//build join string
			if(aDatabaseType == DataProviderType.FoxPro)
			{
				strFrom = GetFromClauseWithoutJoins(nLevel, strFrom);
			}
			else
			{
				strFrom = GetFromClauseWithJoins(nLevel, strFrom, strTabs);
			}
			return strFrom;
		}

		//called for db servers that support join
		private string GetFromClauseWithJoins(int nLevel, string strFrom, string strTabs)
		{
			string strJoin = string.Empty;
			// Holds the aliases already placed in the FROM clause, so each join knows which side
			// is new and must be added. Hashtable.Add throws on a duplicate alias, so two joins
			// must never add the same alias.
			Hashtable existingParentAlias=new Hashtable();

			bool isSuperQuery = false;
			bool isFirstJoin = false;

			for (int z = 0; z < Joins.Count; z++)
			{
				Join aJoin = (Join)this.Joins[z];
				// A super query join links this hop to the previous one and is written in WHERE by
				// GetJoinWhere, not in FROM.
				if(aJoin.GetJoinType() == JoinType.SuperQuery)
				{
					isSuperQuery= true;
					continue;
				}

				if(!isFirstJoin)
				{
					// The first join opens the FROM with the table already present: the parent
					// table for a child join, otherwise the child table.
					if(aJoin.Tree.MemberType == MemberType.Child)
					{
						strJoin+=(BuildTableName(aJoin.GetParentTableInfo(nLevel)));
						strJoin+=(" ");
						strJoin+=(BuildName(aJoin.GetParentAlias(nLevel)));
						existingParentAlias.Add(aJoin.GetParentAlias(nLevel),string.Empty);
					}
					else
					{
						strJoin+=(BuildTableName(aJoin.GetChildTableInfo(nLevel)));
						strJoin+=(" ");
						strJoin+=(BuildName(aJoin.GetChildAlias(nLevel)));
						existingParentAlias.Add(aJoin.GetChildAlias(nLevel),string.Empty);
					}
					isFirstJoin   = true;

					//add Index Hint is Sqlserver mode is on
					if (aDatabaseType == DataProviderType.SqlServer)
					{
						strJoin += " WITH (NOLOCK)\n";
					}
				}
				else
				{
					// Each later join wraps everything built so far in parentheses, for example
					// "(A a INNER JOIN B b ON ...)" before the third table, so the joins nest left
					// to right.
					string strTemp = strJoin;
					strJoin = "(";
					strJoin += strTemp + " )\n" + strTabs;
				}

				// Child joins are always inner joins, even when their join type is outer.
				strJoin +=
					(aJoin.GetJoinType() == JoinType.Equi || aJoin.Tree.MemberType==MemberType.Child)
					? " INNER JOIN "
					: " LEFT OUTER JOIN ";


				// The child table is the new side when the parent alias is already in FROM or the
				// relation is one-to-many; otherwise the parent table is added.
				if (aJoin.Tree.MemberType == MemberType.Child && (existingParentAlias.ContainsKey(aJoin.GetParentAlias(nLevel)) || aJoin.GetRelation().Cardinality==RelationshipCardinality.OneToMany))
				{
					strJoin+=(BuildTableName(aJoin.GetChildTableInfo(nLevel)));
					strJoin+=(" ");
					strJoin+=(BuildName(aJoin.GetChildAlias(nLevel)));
					existingParentAlias.Add(aJoin.GetChildAlias(nLevel),string.Empty);
				}
				else
				{
					// join with the not existing table alias
					//build table in FROM

					strJoin+=(BuildTableName(aJoin.GetParentTableInfo(nLevel)));
					strJoin+=(" ");
					strJoin+=(BuildName(aJoin.GetParentAlias(nLevel)));
					existingParentAlias.Add(aJoin.GetParentAlias(nLevel),string.Empty);
				}

				strJoin += " ON \n";
				strJoin += GetTabs(2) + "( ";

				for (int innerIndex = 0; innerIndex < aJoin.GetColumnCount(); innerIndex++)
				{
					//here we need to find all the columns that are joined on - there could be more than one pair of relevant columns
					//on each side of the join - if so, they're bracketed with the keyword 'AND' inbetween

					//if there are two columns needing join, don't need a bracket, just use 'and'
					if (innerIndex > 0)
						strJoin += "\n" + GetTabs(3) + " AND ";

					strJoin += (BuildName(aJoin.GetChildAlias(nLevel),aJoin.GetChildColumn(nLevel, innerIndex)));
					strJoin += " = ";
					// The parent column is looked up with level 0 while the child column uses
					// nLevel.
					strJoin += (BuildName(aJoin.GetParentAlias(nLevel),aJoin.GetParentColumn(0, innerIndex)));
				}

				strJoin += " )";
			}

			int count = Joins.Count;
			// With no real joins, only a single super query join or none at all, the FROM clause
			// is just the first table; Tables must then hold at least one entry or indexing
			// throws.
			if (count == 0 || (count == 1 && isSuperQuery))
			{
				strJoin+=(BuildTableName(((Table)Tables[0]).GetTableInfo(0)));
				strJoin+=(" ");
				strJoin+=(BuildName(((Table)Tables[0]).GetAlias(0)));

				//add Index Hint is Sqlserver mode is on
				if (aDatabaseType == DataProviderType.SqlServer)
				{
					strJoin += " WITH (NOLOCK)\n";
				}
			}

			strFrom += strJoin + "\n";
			strFrom += GetJoinWhere(nLevel);
			return strFrom;
		}

		//called when server doesnot support join
		private string GetFromClauseWithoutJoins(int nLevel, string strFrom)
		{
			// Table infos already listed, so a table reached through several joins appears only
			// once in the comma list.
			ArrayList existingTableList = new ArrayList();
			bool isFirstTime = true;
			foreach (Table aTable in Tables)
			{
				if(!isFirstTime)
				{
					strFrom += ", ";
				}
				else
				{
					isFirstTime = false;
				}
				strFrom += BuildTableName(aTable.GetTableInfo(nLevel))+" "+BuildName(aTable.GetAlias(0));
				existingTableList.Add(aTable.GetTableInfo(nLevel));
			}

			foreach (Join aJoin in Joins)
			{
				TableInfo aTableInfo = aJoin.GetParentTableInfo(nLevel);
				if(!existingTableList.Contains(aTableInfo))
				{
					strFrom+=", ";
					strFrom+=BuildTableName(aTableInfo)+" "+ BuildName(aJoin.GetParentAlias(nLevel));
					existingTableList.Add(aTableInfo);
				}
				aTableInfo = aJoin.GetChildTableInfo(nLevel);
				if(!existingTableList.Contains(aTableInfo))
				{
					strFrom+=", ";
					strFrom+=BuildTableName(aTableInfo)+" "+ BuildName(aJoin.GetChildAlias(nLevel));
					existingTableList.Add(aTableInfo);
				}
			}
			strFrom += "\n";
			strFrom += GetJoinWhere(nLevel);
			return strFrom;
		}

		public bool IsWhereClauseAdded()
		{
			// Outside FoxPro, a super query join means GetJoinWhere has already written a WHERE
			// clause.
			if(aDatabaseType != DataProviderType.FoxPro)
			{
				for(int i=0;i<Joins.Count;i++)
					if(((Join)Joins[i]).GetJoinType() == JoinType.SuperQuery)
						return true;
			}
			return false;
		}

		public string GetJoinWhere(int nLevel)
		{
			string strWhere = "";
			string strTabs = GetTabs(1);
			if(aDatabaseType == DataProviderType.FoxPro)
			{
				for (int joinCount = 0; joinCount < Joins.Count; joinCount++)
				{
					//first item in where clause prepend with WHERE

					if(joinCount == 0)
						strWhere+= "WHERE\n" + strTabs;
					else
						strWhere += strTabs + " AND ";

					Join aJoin = (Join)this.Joins[joinCount];

					//here we need to find all the columns that are joined on - there could be more than one pair of relevant columns
					//on each side of the join - if so, they're bracketed with the keyword 'AND' inbetween
					for (int innerIndex = 0; innerIndex < aJoin.GetColumnCount(); innerIndex++)
					{
						//if there are two columns needing join, don't need a bracket, just use 'and'
						if (innerIndex > 0)
							strWhere += strTabs + "AND ";

						strWhere += BuildName(aJoin.GetChildAlias(nLevel),aJoin.GetChildColumn(nLevel, innerIndex));
						strWhere += " = ";
						// The parent side is named with the previous hop's alias, nLevel - 1,
						// which links this hop to the query before it.
						strWhere += BuildName(aJoin.GetParentAlias(nLevel-1),aJoin.GetParentColumn(nLevel, innerIndex));

						// Outer joins in the WHERE-clause form are marked with " (+) " after the
						// condition; equi and child joins are not.
						if (aJoin.GetJoinType() != JoinType.Equi && aJoin.Tree.MemberType!=MemberType.Child)
							strWhere += " (+) ";

						strWhere += "\n";
					}
				}
			}
			else
			{
				for (int joinCount = 0; joinCount < Joins.Count; joinCount++)
				{
					//				currently with proper join there is no need to evaluate in where clause
					//				we can do that in from part
					Join aJoin = (Join)this.Joins[joinCount];
					// Outside FoxPro, only super query joins are written here; each adds its own
					// "WHERE" keyword, so more than one super query join would repeat it.
					if(aJoin.GetJoinType() == JoinType.SuperQuery)
					{
						//first item in where clause prepend with WHERE
						strWhere += "WHERE\n" + strTabs;

						//here we need to find all the columns that are joined on - there could be more than one pair of relevant columns
						//on each side of the join - if so, they're bracketed with the keyword 'AND' inbetween
						for (int innerIndex = 0; innerIndex < aJoin.GetColumnCount(); innerIndex++)
						{
							//if there are two columns needing join, don't need a bracket, just use 'and'
							if (innerIndex > 0)
								strWhere += strTabs + "AND ";

							strWhere += BuildName(aJoin.GetChildAlias(nLevel),aJoin.GetChildColumn(nLevel, innerIndex));
							strWhere += " = ";
							strWhere += BuildName(aJoin.GetParentAlias(nLevel-1),aJoin.GetParentColumn(nLevel, innerIndex));
							strWhere += "\n";
						}
					}
				}
			}
			return strWhere;
		}

		public string GetWhereClause(int nLevel)
		{
			string strWhere = "";
			string strTabs = GetTabs(1);
			bool addWhere = true;

			// With FoxPro and joins present, GetJoinWhere has already written WHERE, so subqueries
			// are appended with AND instead.
			if(aDatabaseType == DataProviderType.FoxPro && Joins.Count != 0)
				addWhere = false;

			// Outside FoxPro, a super query join has likewise already written WHERE.
			if(IsWhereClauseAdded())
				addWhere = false;

			//iterate through each subquery
			for (int subQueryCount = 0; subQueryCount < Subqueries.Count; subQueryCount++)
			{
				Select aQuery = (Select)this.Subqueries[subQueryCount];
				if(addWhere)
				{
					strWhere += "WHERE \n" + strTabs;
					addWhere = false;
				}
				else
					strWhere += strTabs + "AND ";

				strWhere += "EXISTS ( ";

				//begin with string no matter what level
				string strQuery = aQuery.GetQueryString(aDatabaseType);
				FormatQueryString(strQuery, 2);
				strWhere += strQuery;

				//always tabs at level
				strWhere += strTabs + ")\n";
			}

			return strWhere;
		}

		public string GetOrderBy(int nLevel)
		{
			string strOrderBy ="";
			// ORDER BY is written only when a next hop exists and orders are stored; only the sort
			// direction keywords are emitted.
			if(NextLevel!= null && OrderBys.Count >0 )
			{
				strOrderBy = strOrderBy + "ORDER BY \n"+ GetTabs(1);
				for(int i=0 ;i< OrderBys.Count;i++)
				{
					if(i!=0)
						strOrderBy += ", ";
					if(((OrderBy)OrderBys[i]).SortOrder == SortOrder.Ascending)
						strOrderBy += " ASC ";
					else
						strOrderBy += " DESC ";
				}
			}
			return strOrderBy;
		}

		public void FormatQueryString(string strQry, int nLevel)
		{
			// The built string is not used and the query is not changed.
			string strTabs = "\n" + GetTabs(nLevel);
		}

		public string BuildName(string tableAlias, string columnName)
		{
			return JaldaLinContext.DbProviders[aDatabaseType].BuildColumnName(tableAlias, columnName);
		}

		public string BuildName(string name)
		{
			return JaldaLinContext.DbProviders[aDatabaseType].BuildTableName(name);
		}

		public string BuildTableName(TableInfo tableInfo)
		{
			return JaldaLinContext.DbProviders[aDatabaseType].BuildTableName(tableInfo);
		}

		//CodeDom support

		public SqlQuery BuildCodeDomQuery(int level)
		{
			SqlQuery codeDomQuery = new SqlQuery();
			codeDomQuery.Select = new SqlSelect();
			foreach (Column aColumn in this.Columns)
			{
				codeDomQuery.Select.SelectItems.Add(GetSelectItem(aColumn, level));
			}

			codeDomQuery.From = BuildCodeDomFrom(level);
			codeDomQuery.Joins.Joins.AddRange(BuildCodeDomJoins(level));
			return codeDomQuery;
		}

		private static SqlSelectItem GetSelectItem(Column column, int level)
		{
			// The column name is stored as Name and the table alias as TableAlias.
			SqlColumn codeDomColumn = new SqlColumn() {Name = column.GetColumn(level), TableAlias = column.GetTableAlias(level)};
			SqlSelectItemColumn selectItem = new SqlSelectItemColumn() {Column = codeDomColumn, Level = level};
			return selectItem;
		}

		private SqlFrom BuildCodeDomFrom(int level)
		{
			SqlFrom from = new SqlFrom();
			Table table = (Table)Tables[0];
			from.Table = new SqlTable()
			{
				Name = table.GetTable(@level),
				Schema = table.GetTableInfo(@level).Schema,
				Alias = table.GetAlias(level)
			};
			return from;
		}

		private SqlJoinSimple[] BuildCodeDomJoins(int level)
		{
			List<SqlJoinSimple> codeDomJoins = new List<SqlJoinSimple>();
			bool firstTime = true;
			Hashtable existingParentAlias=new Hashtable();
			for (int z = 0; z < Joins.Count; z++)
			{
				Join aJoin = (Join)this.Joins[z];
				if (aJoin.GetJoinType() != JoinType.SuperQuery)
				{
					SqlJoinSimple codeDomJoin = new SqlJoinSimple();

					if (firstTime)
					{
						// As in GetFromClauseWithJoins, the first join carries the starting table,
						// the parent for a child join, otherwise the child.
						TableInfo tableInfo = aJoin.Tree.MemberType==MemberType.Child? aJoin.GetParentTableInfo(level): aJoin.GetChildTableInfo(level);
						string tableAlias = aJoin.Tree.MemberType==MemberType.Child? aJoin.GetParentAlias(level): aJoin.GetChildAlias(level);
						codeDomJoin.Table.Name = tableInfo.Name;
						codeDomJoin.Table.Schema = tableInfo.Schema;
						codeDomJoin.Table.Alias = tableAlias;
						existingParentAlias.Add(tableAlias,string.Empty);
						firstTime = false;
					}

					if (aJoin.GetJoinType() == JoinType.Equi || aJoin.Tree.MemberType==MemberType.Child)
					{
						codeDomJoin.JoinType = SqlJoinType.Inner;
					}
					else
					{
						codeDomJoin.JoinType = SqlJoinType.LeftOuter;
					}

					// leftParent records that the parent alias was already present, so the join
					// keys list the parent column on the left.
					bool leftParent = false;
					if (aJoin.Tree.MemberType == MemberType.Child && (existingParentAlias.ContainsKey(aJoin.GetParentAlias(level)) || aJoin.GetRelation().Cardinality==RelationshipCardinality.OneToMany))
					{
						codeDomJoin.JoinTable.Alias = aJoin.GetChildAlias(level);
						codeDomJoin.JoinTable.Name = aJoin.GetChildTableInfo(level).Name;
						codeDomJoin.JoinTable.Schema = aJoin.GetChildTableInfo(level).Schema;
						existingParentAlias.Add(codeDomJoin.JoinTable.Alias,string.Empty);
						leftParent = true;
					}
					else
					{	// join with the not existing table alias
						//build table in FROM
						codeDomJoin.JoinTable.Alias = aJoin.GetParentAlias(level);
						codeDomJoin.JoinTable.Name = aJoin.GetParentTableInfo(level).Name;
						codeDomJoin.JoinTable.Schema = aJoin.GetParentTableInfo(level).Schema;
						existingParentAlias.Add(codeDomJoin.JoinTable.Alias,string.Empty);
					}

					AddJoinKeys(level, aJoin, codeDomJoin, leftParent);
					codeDomJoins.Add(codeDomJoin);
				}
			}
			return codeDomJoins.ToArray();
		}

		public SqlWhere BuildCodeDomWhereClause(int level)
		{
			// Null means no WHERE clause; with several subqueries the EXISTS terms are chained
			// left-deep with AND.
			if (Subqueries.Count == 0)
			{
				return null;
			}
			SqlWhere codeDomWhere = new SqlWhere();
			SqlExpression currentItem = null;
			foreach (Select aQuery in Subqueries)
			{
				if (currentItem == null)
				{
					// Subqueries are always built at level 1, whatever level this select has.
					currentItem = new SqlExists() {ExistsQuery = aQuery.BuildCodeDomQuery(1)};
				}
				else
				{
					currentItem = new SqlBinaryOperator() {Left = currentItem, Operator = SqlBinaryOperatorType.And, Right = new SqlExists() {ExistsQuery = aQuery.BuildCodeDomQuery(1)}};
				}
			}
			codeDomWhere.Expression = currentItem;
			return codeDomWhere;
		}

		private static void AddJoinKeys(int level, Join join, SqlJoinSimple codeDomJoin, bool leftParent)
		{
			for (int innerIndex = 0; innerIndex < join.GetColumnCount(); innerIndex++)
			{
				SqlJoinKey joinKey = new SqlJoinKey();
				if (leftParent)
				{
					joinKey.Left = new SqlColumn() { TableAlias = join.GetParentAlias(level), Name = join.GetParentColumn(level, innerIndex) };
					joinKey.Right = new SqlColumn() { TableAlias = join.GetChildAlias(level), Name = join.GetChildColumn(level, innerIndex) };
				}
				else
				{
					joinKey.Left = new SqlColumn() { TableAlias = join.GetChildAlias(level), Name = join.GetChildColumn(level, innerIndex) };
					joinKey.Right = new SqlColumn() { TableAlias = join.GetParentAlias(level), Name = join.GetParentColumn(level, innerIndex) };
				}
				codeDomJoin.JoinKeys.Add(joinKey);
			}
		}
	}


	/// <summary>
	/// Stores information for a single Table
	/// </summary>
	internal class Table
	{
		public FamilyTree Tree;

		public Table(FamilyTree tree)
		{
			Tree	= tree;
		}

		public string GetAlias(int level)
		{
			return Tree.GetTableAlias(level);
		}

		public string GetTable(int level)
		{
			return Tree.GetTable(level);
		}

		public TableInfo GetTableInfo(int level)
		{
			return Tree.GetTableInfo(level);
		}

		public override string ToString()
		{
			return ToString(0, 0);
		}

		public override bool Equals(object obj)
		{
			// Tables are equal only when they wrap the same FamilyTree instance; comparison is by
			// reference.
			if (obj.GetType() != this.GetType())
				return false;
			if (((Table)obj).Tree != this.Tree)
			    return false;
			return true;
		}

		public override int GetHashCode()
		{
			// The hash code comes from the object, so Equals and GetHashCode can disagree;
			// TableList compares with Equals and does not use the hash.
			return base.GetHashCode ();
		}

		public string ToString(int level, int indentLevel)
		{
			string String;
			String  = Common.GetTabs(indentLevel) + "Table <";
			String += GetAlias(level) + "." + GetTable(level);
			String += ">\n";
			return String;
		}
	}

	/// <summary>
	/// Stores a list of Tables
	/// </summary>
	internal class TableList : ArrayList
	{
		public TableList()
			: base()
		{
		}

		/// <summary>
		/// Linear search keeps the first table for each tree and keeps insertion order, which the
		/// FROM clause depends on for Tables[0].
		/// </summary>
		public void AddIfNotInList(Table toAdd)
		{
			foreach (Table existing in this)
			{
				if (existing.Equals(toAdd))
					return;
			}
			base.Add(toAdd);
		}
	}
}
