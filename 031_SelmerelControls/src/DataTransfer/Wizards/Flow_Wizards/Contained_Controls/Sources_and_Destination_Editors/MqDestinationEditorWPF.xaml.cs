using System;
using System.Collections.Generic;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Sources_and_Destination_Editors;

/// <summary>
///     Interaction logic for MqDestinationEditorWPF.xaml
/// </summary>
public partial class MqDestinationEditorWPF 
{
    #region Constructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="MqDestinationEditorWPF" />
    ///     class
    /// </summary>
    public MqDestinationEditorWPF ()
    {
        InitializeComponent ();

        textBoxChannel.TextChanged += textBoxChannel_TextChanged;
        // Click fires only on a user toggle, not when RefreshView sets IsChecked.
        checkBox1.Click            += checkBox1_CheckedChanged;
    }

    #endregion Constructors

    #region Private properties

    /// <summary>
    ///     Queue of current selected action
    /// </summary>
    private DataflowItemDataDestinationMq CurrentInstance => Action as DataflowItemDataDestinationMq;

    #endregion Private properties

    #region Protected methods

    /// <summary>
    ///     Refreshes the view from the model
    /// </summary>
    protected override void RefreshView ()
    {
        // _ModifiedByRefresh comes from the base class. It makes the handlers below return early
        // while the controls are loaded from the item.
        _ModifiedByRefresh       = true;
        // MqInfo must be non-null here and in the channel handler.
        textBoxChannel.Text      = CurrentInstance.MqInfo.Channel;
        checkBox1.IsChecked      = CurrentInstance.CreateMQ;
        _ModifiedByRefresh       = false;
    }

    #endregion Protected methods

    #region Private methods

    private void checkBox1_CheckedChanged (object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        // An indeterminate (null) IsChecked is stored as false.
        CurrentInstance.CreateMQ = checkBox1.IsChecked.GetValueOrDefault ();
    }

    /// <summary>
    ///     Handles the TextChanged event of the textBoxChannel control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void textBoxChannel_TextChanged (object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        // Writes into the item's existing MqInfo object rather than replacing it.
        CurrentInstance.MqInfo.Channel                 = textBoxChannel.Text;
    }

    /// <summary>
    ///     Applies localization
    /// </summary>
    protected override void LocalizeStrings ()
    {
        base.LocalizeStrings ();
        labelChannel.Content       = Localizable.Controls.MqDestinationEditor_labelChannel_Text;
        checkBox1.Content          = Localizable.Controls.MqDestinationEditor_checkBox1_Text;
        label1.Content             = Localizable.Controls.MqDestinationEditor_label1_Text;
        label2.Content             = Localizable.Controls.MqDestinationEditor_label2_Text;
    }

    #endregion Private methods
}
