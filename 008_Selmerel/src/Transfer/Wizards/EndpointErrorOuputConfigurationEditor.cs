/*
 * Edits the error output settings of a REST dataflow item: RefreshView fills the status-code list
 * and check boxes from ItemData, and each control handler writes its value back to ItemData. While
 * RefreshView runs, _ModifiedByRefresh is true, so handlers fired by filling the controls skip
 * writing back. Checking Use Body Text disables the default layout check box.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards;

public partial class EndpointErrorOuputConfigurationEditor : BaseDataFlowItemEditorControl
{
    public EndpointErrorOuputConfigurationEditor()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Yields null when Action is not an error output item.
    /// </summary>
    public DataflowItemDataRestErrorOutput ItemData => Action as DataflowItemDataRestErrorOutput;

    protected override void RefreshView()
    {
        base.RefreshView();

        _ModifiedByRefresh = true;

        // Set before DataSource so each entry shows its Description text and yields its enum value
        // as SelectedValue.
        enumComboBox1.DisplayMember = "Description";
        enumComboBox1.ValueMember = "Value";

        // Each HttpStatusCodeDescription value is paired with the text of its Description
        // attribute, then sorted by enum value.
        enumComboBox1.DataSource = Enum.GetValues(typeof(HttpStatusCodeDescription)).Cast<Enum>()
            .Select(value => new
            {
                (Attribute.GetCustomAttribute(value.GetType().GetField(value.ToString()),
                    typeof(DescriptionAttribute)) as
                    DescriptionAttribute).Description,
                value
            }).OrderBy(item => item.value).ToList();

        enumComboBox1.SelectedValue = (HttpStatusCodeDescription)((DataflowItemDataRestOutput)ItemData).HttpStatusCode;

        checkBoxUseBodyText.Checked = ((DataflowItemDataRestOutput)ItemData).UseBodyText;
        checkBoxUseDefaultLayout.Checked = ItemData.UseDefaultLayout;
        checkBoxUseDefaultLayout.Enabled = !((DataflowItemDataRestOutput)ItemData).UseBodyText;

        _ModifiedByRefresh = false;
    }

    private void enumComboBox1_SelectedValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        ((DataflowItemDataRestOutput)ItemData).HttpStatusCode = (HttpStatusCode)enumComboBox1.SelectedValue;
    }

    private void checkBoxUseBodyText_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        ((DataflowItemDataRestOutput)ItemData).UseBodyText = checkBoxUseBodyText.Checked;
        // The layout box stays disabled while body text is on, matching the rule applied in
        // RefreshView.
        checkBoxUseDefaultLayout.Enabled = !((DataflowItemDataRestOutput)ItemData).UseBodyText;
    }
    private void checkBoxUseDefautlLayout_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        ItemData.UseDefaultLayout = checkBoxUseDefaultLayout.Checked;
    }
}
