/*
 * Holds one variable's name, optional data type, value expression and the list its name must be
 * unique in.
 */
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls
{
    public class VariableProperties
    {
        public string Name { get; set; }
        public DataType? DataType { get; set; }
        public string ValueExpression { get; set; }
        public AtlMetaObject Variables { get; set; } 
        
    }
}
