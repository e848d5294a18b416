/*
 * Edits a relationship's fields on an XML-serialization clone, so the caller's instance, kept as
 * Original, stays untouched. The caller reads the edited copy from Modified and decides whether to
 * apply it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
/// Interaction logic for FormRelationshipFieldEditorWPF.xaml
/// </summary>
public partial class FormRelationshipFieldEditorWPF : OKCancelDialogFormWPF
{
    public FormRelationshipFieldEditorWPF(DataModelDocument flowDocument, FlowDocumentItemRelationship relationship)
    {
        InitializeComponent();
        relationshipFieldEditorControl.FlowDocument = flowDocument;
        Original                                    = relationship;
        // Cloning means cancelling the dialog leaves the passed relationship unchanged.
        relationshipFieldEditorControl.Relationship = XmlConverter.CloneWithXmlSerialization(relationship);
    }

    public FlowDocumentItemRelationship Original { get; set; }

    public FlowDocumentItemRelationship Modified
    {
        get { return relationshipFieldEditorControl.Relationship; }
    }

    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
    {
        // DialogResult becomes true only when the control's OkToProceed check passes; otherwise it
        // is set to null.
        if (relationshipFieldEditorControl.OkToProceed())
            DialogResult = true;
        else
            DialogResult = null;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        Title = Localizable.Controls.EditRelationship;
    }
}
