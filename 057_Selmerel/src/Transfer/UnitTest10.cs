/*
 * Data-model destination options. DbWriterOptionsDataModel pins CreateNewTable to false and keeps
 * per-table key fields and update rules in MatchingKeyList, a list looked up by table name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class DbWriterOptionsDataModel : DbWriterOptions
    {
        public override bool CreateNewTable
        {
            // Always reads false and ignores assignments, so the create-table conflict in the
            // synchronize checks never triggers for this type.
            get => false;
            set { }
        }

        public bool OverrideDataModelDbInfo { get; set; }

        public DataModelDestinationTableOptions MatchingKeyList { get; } = new DataModelDestinationTableOptions();
    }

    public class DataModelTableOptions
    {
        public DataModelTableOptions()
        {
            TableInfo = new TableInfo();
        }

        public TableInfo TableInfo { get; set; }

        public List<string> KeyFields { get; } = new List<string>();
        public WriteConditionRuleList UpdateConditionRules = new WriteConditionRuleList();
    }
     
    public class DataModelDestinationTableOptions:List<DataModelTableOptions>
    {
        /// <summary>
        /// Linear, case-sensitive search on TableInfo.Name that returns the first match, or null
        /// when none matches.
        /// </summary>
        public DataModelTableOptions this[string tablename]
        {
            get
            {
                foreach (var td in this)
                {
                    if(td.TableInfo.Name == tablename)
                    {
                        return td;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Overload by name; the inherited List Contains still compares whole entries.
        /// </summary>
        public bool Contains(string tableName)
        {
            return this[tableName] != null;
        }
    }
}
