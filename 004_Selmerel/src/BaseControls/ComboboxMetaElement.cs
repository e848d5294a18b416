/*
 * Lets the user pick one element name of a meta object from a drop-down list whose first entry,
 * "<None>", stands for no selection. Assigning Meta rebuilds the list. SelectedElementName selects
 * an item from code, and user changes come back through the handler, which stores the name (null
 * for "<None>") and raises SelectedItemChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls;

public partial class ComboboxMetaElement : BaseUserControl
{
    private const string STR_None = "<None>";

    #region Property Meta

    private IMetaObject _Meta;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public IMetaObject Meta
    {
        get => _Meta;
        set
        {
            // Reassigning the same object keeps the list and the selection. A new object clears
            // the list, so the selection must be set again afterwards.
            if (value == _Meta) return;

            _Meta = value;

            comboBox.Items.Clear();
            comboBox.Items.Add(STR_None);

            foreach (IMetaElement metaElement in value.Elements)
                comboBox.Items.Add(metaElement.Name);
        }
    }

    #endregion Property Meta

    #region Property SelectedElementName

    private string _SelectedElementName;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public string SelectedElementName
    {
        get => _SelectedElementName;
        set
        {
            _SelectedElementName = value;
            // Null, empty or whitespace selects the "<None>" entry, while the field keeps the
            // value as it was given.
            comboBox.SelectedItem = string.IsNullOrWhiteSpace(value) ? STR_None : value;
        }
    }

    #endregion Property SelectedElementName

    #region c'tor

    public ComboboxMetaElement()
    {
        InitializeComponent();

        comboBox.SelectedIndexChanged += comboBox_SelectedIndexChanged;
        // Both events go to one handler, so SelectedItemChanged can fire more than once for a
        // single change.
        comboBox.SelectedValueChanged += comboBox_SelectedIndexChanged;
    }

    #endregion c'tor

    #region Event SelectedItemChanged

    public event EventHandler<EventArgs> SelectedItemChanged;

    #endregion Event SelectedItemChanged

    #region Methods

    private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        SelectedElementName = comboBox.SelectedItem as string;
        // Turns the placeholder back into null so callers never get "<None>" as a name. Setting
        // null selects "<None>" again, which is already selected.
        if (SelectedElementName == STR_None) SelectedElementName = null;
        SelectedItemChanged?.Invoke(this, EventArgs.Empty);
    }

    #endregion Methods
}
