/*
 * Groups one table's column analyses and picks the primary key candidates with the highest score,
 * which the analyzer uses to search for and prune foreign keys.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Table = Selmerel.Core.Table;

namespace Selmerel.Transfer
{
    public class TableAnalysisList : NamedObjectList<TableAnalysis>
    {
    }

    public class TableAnalysis : NamedBase
    {
        [XmlIgnore]
        public Table Table { get; set; } = new Table();
        public ColumnAnalysisList Columns = new ColumnAnalysisList();

        public TableAnalysis()
        {
        }

        public TableAnalysis(string name, Table table)
        {
            Table = table;
            Name = name;
        }

        public int PkCandidateCount
        {
            get { return Columns.Count(item => item.IsPkCandidate); }
        }

        public IEnumerable<ColumnAnalysis> BestPkCandidates
        {
            get
            {
                // The top score is taken over all columns, so an active candidate is returned only
                // when it ties that maximum. For example, scores of 100, 100 and 60 return both
                // columns scoring 100.
                return Columns.Where(item => item.IsPkCandidate).Where(item =>
                    item.Status == ColumnAnalysisPrimaryKeyStatus.Active
                    && item.PkScore == Columns.Max(value => value.PkScore));
            }
        }
    }
}
