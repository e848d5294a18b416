/*
 * Holds the state a join resolver works on: the join item, one arm per input, the maps the
 * resolver plans to add or remove, and any replacement action. Each arm carries its source data,
 * query, alias, table and key fields. Join must be set before IncomingMaps is read, because those
 * maps are fetched once from the document and then cached.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal class JoinProperties
    {
        private readonly DataflowDocument Document;
        private Dictionary<string, FlowDocumentItemMap> _IncomingMaps;

        public JoinProperties(DataflowDocument document)
        {
            Document = document;
        }

        public DataflowItemDataJoinBase Join;

        public FlowDocumentItemAction ReplacementAction;

        public readonly List<FlowDocumentItemMap> MapsToAdd = new List<FlowDocumentItemMap>();
        public readonly List<FlowDocumentItemMap> MapsToRemove = new List<FlowDocumentItemMap>();

        public Dictionary<string, FlowDocumentItemMap> IncomingMaps
            => _IncomingMaps ?? (_IncomingMaps = Document.Maps.GetAllIncomingForAction(Join.Name, true).ToDictionary(map => map.End));

        /// <summary>
        /// True when every incoming map starts at the left or right source itself rather than at
        /// some other action.
        /// </summary>
        public bool AreAllMapsDirect
        {
            get
            {
                var bothSourceIds = IncomingMaps.Values.Select(map => map.Start.GetFirstNode('.'));
                return bothSourceIds.All(startAction => startAction == Left.Db.Name || startAction == Right.Db.Name);
            }
        }

        public JoinPropertiesArm Left = new JoinPropertiesArm();
        public JoinPropertiesArm Right = new JoinPropertiesArm();

        public void SetKeyFields()
        {
            AddKeyFields(true);
            AddKeyFields(false);
        }

        /// <summary>
        /// Each key path names a document map, and the last node of that map's start is recorded as
        /// a key for the matching arm.
        /// </summary>
        private void AddKeyFields(bool isLeft)
        {
            var joinPath = isLeft ? Join.LeftKeyPaths : Join.RightKeyPaths;

            foreach (var path in joinPath)
            {
                var map = Document.Maps[path.ToString()];
                
                if (isLeft)
                    Left.Keys.Add(map.Start.GetLastNode('.'));
                else
                    Right.Keys.Add(map.Start.GetLastNode('.'));
            }
        }
    }

    internal class JoinPropertiesArm
    {
        public DataflowItemDataWithLayout Db;
        public SqlQuery Query;

        /// <summary>
        /// A SQL query input is addressed by its last table alias, and any other input by its item
        /// name.
        /// </summary>
        public string Alias => Db is DataflowItemDataSourceSqlQuery sqlQuery ? sqlQuery.LastTableAlias : Db.Name;
        
        /// <summary>
        /// Any input that is not a database source is cast to a tree join, so other types throw
        /// here.
        /// </summary>
        public TableInfo TableInfo 
            => Db is DataflowItemDataSourceDatabase database ? database.TableInfo : ((DataflowItemDataTreeJoin)Db).DbInfo.TableInfo;

        public readonly List<string> Keys = new List<string>();

        public string WhereClause => (Db as DataflowItemDataSourceDatabase)?.DbLayout.ReaderOptions.WhereClause;
    }
}
