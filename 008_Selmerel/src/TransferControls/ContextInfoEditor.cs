/*
 * Sets up the shared parameter grid as a fixed context-info list. Rows can't be added or deleted,
 * the name and data type columns are locked, and the variable, default and path columns are
 * hidden.
 */
namespace Selmerel.TransferControls
{
    internal class ContextInfoEditor : ParametersEditorControl
    {
        public ContextInfoEditor()
        {
            dataGridView.AllowUserToAddRows = false;
            dataGridView.DisplayDeleteCommand = false;
        }


        protected override void AdjustReadonlyForColumns()
        {
            // The base runs first, so these read-only and visibility settings win over whatever it
            // set for the same columns.
            base.AdjustReadonlyForColumns();
            dataGridView.Columns[_ParamName].ReadOnly = true;
            dataGridView.Columns[_DataType].ReadOnly = true;
            dataGridView.Columns[_VarType].Visible = false;
            dataGridView.Columns[_DefaultValue].Visible = false;
            dataGridView.Columns[_ParameterPath].Visible = false;
            dataGridView.Columns[_ClearParameterPath].Visible = false;
        }
    }
}
