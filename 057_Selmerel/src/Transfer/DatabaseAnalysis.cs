/*
 * Holds the analyzer options and the per-table results that key detection fills in.
 */
using Selmerel.Core;
using System.Xml.Serialization;
using Table = Selmerel.Core.Table;

namespace Selmerel.Transfer
{
    public class DatabaseAnalysis
    {
        public DbAnalyzerOptions Options { get; set; }
        public readonly TableAnalysisList Tables = new TableAnalysisList();
    }
}
