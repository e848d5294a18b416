/*
 * Unstack mapper field holding group-count and pivot options, row settings, driver values and a
 * pivot column; UnStackMapperRow pairs a column name with its unstacking option.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a field in the <see cref="UnStackMapperLayout"/>
    /// </summary>
    public class UnStackMapperField : RecordField
    {
        public bool IsGroupCountChecked { get; set; }
        public bool IsPivotChecked { get; set; }
        public decimal GroupCount { get; set; }
        
        public List<UnStackMapperRow> Rows { get; set; }
        public List<string> DriverValues { get; set; }
        public AtlColumn PivotColumn { get; set; }
        
        /// <summary>
        /// Lists and PivotColumn start empty, not null, so callers can add to them at once after
        /// construction.
        /// </summary>
        public UnStackMapperField() 
        {
            Rows = new List<UnStackMapperRow>();
            DriverValues =  new List<string>();
            PivotColumn = new AtlColumn();
        }
        
    }
    
    /// <summary>
    /// One row setting of an unstack field: a column name and the unstacking option applied to it.
    /// </summary>
    public class UnStackMapperRow  
    {
        public string ColumnName { get; set; }
        public string UnStackingOption { get; set; }
    }

}
