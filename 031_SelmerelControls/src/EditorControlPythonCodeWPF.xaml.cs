/*
 * Edits the Python code of a flow item in a code editor and writes the editor text back to the
 * item's PythonCode on every text change.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Controls;

public partial class EditorControlPythonCodeWPF : BaseDataFlowItemEditorControlWPF
{
    private IHasPythonCode _currentInstance => (IHasPythonCode)Action;

    public EditorControlPythonCodeWPF()
    {
        InitializeComponent();
        AddEventHandlers();
    }

    private void AddEventHandlers()
    {
        pythonEditor.TextChanged += PythonEditor_TextChanged;
    }

    /// <summary>
    /// True while RefreshView loads the item into the editor, so text changes raised by that load
    /// are not written back to the item.
    /// </summary>
    bool _isModifiedByRefresh;
    private void PythonEditor_TextChanged(object sender, EventArgs e)
    {
        if (_isModifiedByRefresh)
        {
            return;
        }
        
        _currentInstance.PythonCode = pythonEditor.EditorText;
    }

    protected override void RefreshView()
    {
        _isModifiedByRefresh = true;

        base.RefreshView();

        pythonEditor.FileContextProvider = DesignerContext;
        pythonEditor.CurrentInstance = _currentInstance;

        _isModifiedByRefresh = false;
    }
}
