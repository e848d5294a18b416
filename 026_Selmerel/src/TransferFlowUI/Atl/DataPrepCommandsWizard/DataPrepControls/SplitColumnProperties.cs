/*
 * Holds the settings of a split-column step: the source column, the delimiter as a String-typed
 * constant, and the list of new columns.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls
{
    public class SplitColumnProperties
    {
        public AtlColumn ColumnName { get; set; } 
        public AeConstant Delimiter { get; set; } 
        public AtlSelectedColumns NewColumns { get; set; }
        /// <summary>
        /// Neither constructor sets Meta, so it stays null until assigned.
        /// </summary>
        public IMetaObject Meta;

        public SplitColumnProperties()
        {
            ColumnName = new AtlColumn(string.Empty);
            // The default constructor leaves no property null, using empty values instead.
            Delimiter = new AeConstant( string.Empty, DataType.String);
            NewColumns = new AtlSelectedColumns();
        }
        public SplitColumnProperties(string columnName, string delimiter, List<AtlColumn> newColumns)
        {
            ColumnName =new AtlColumn(columnName);
            Delimiter = new AeConstant(delimiter, DataType.String);
            NewColumns = new AtlSelectedColumns(newColumns);
        }
    }
}
