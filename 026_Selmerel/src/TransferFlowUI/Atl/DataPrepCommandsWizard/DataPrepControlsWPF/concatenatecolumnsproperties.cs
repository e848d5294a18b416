/*
 * Carries a concatenate-columns step's settings to and from the editor control: metadata,
 * destination column, delimiter, and the current and previous selected columns. The constructor
 * gives every member except Meta an empty value, so only Meta starts as null.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

public class ConcatenateColumnsProperties
{
    public IMetaObject Meta { get; set; }
    public AtlColumn DestinationColumn { get; set; }
    public AeConstant Delimiter { get; set; }
    public AtlSelectedColumns FieldNames { get; set; }
    public AtlSelectedColumns PreviousFieldNames { get; set; }

    public ConcatenateColumnsProperties()
    {
        DestinationColumn = new AtlColumn(string.Empty);
        Delimiter = new AeConstant(string.Empty, DataType.String);
        FieldNames = new AtlSelectedColumns();
        PreviousFieldNames = new AtlSelectedColumns();
    }
}
