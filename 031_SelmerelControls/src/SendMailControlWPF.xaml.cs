/*
 * Edits a send-email workflow action held as IFlowItemDataSendEmail. Each text box, check box and
 * attachment picker has a change handler that writes its value straight into Action, and
 * RefreshView copies every Action field back into the controls. The five attachment pickers form a
 * cascade: UpdateAttachmentVisibility shows a picker only when the picker before it holds a
 * non-blank UNC path. The mail connection is chosen in a modal dialog, and when OAuth2 is on the
 * From address comes from the authenticated user. The test-email button builds a MailSetup from
 * the current connection.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Controls;

/// <summary>
/// Send email control
/// </summary>
public partial class SendMailControlWPF : FlowActionControlBaseWPF
{
    /// <summary>
    /// Backing store for DesignerContext; the setter also passes the value on to the attachment
    /// pickers.
    /// </summary>
    DesignerContext _DesignerContext;
    /// <summary>
    /// Backing store for the public OAuth2AuthenticatorInfo property; the rest of the class reads
    /// Action.OAuth2AuthenticatorInfo instead.
    /// </summary>
    OAuth2AutheticatorInfoBase _OAuth2AuthenticatorInfo;
    public string MruTagName = "EmailConnection";

    public SendMailControlWPF()
    {
        InitializeComponent();
        // Attachments accept any file type.
        fileTextBoxAndButtonAttachment.FileTypes = [FileType.Any];
        fileTextBoxAndButtonAttachment2.FileTypes = [FileType.Any];
        fileTextBoxAndButtonAttachment3.FileTypes = [FileType.Any];
        fileTextBoxAndButtonAttachment4.FileTypes = [FileType.Any];
        fileTextBoxAndButtonAttachment5.FileTypes = [FileType.Any];
        richTextBoxMessage.TextChanged += textBoxMessage_TextChanged;
        textBoxTo.TextChanged += textBoxTo_TextChanged;
        textBoxCCLine.TextChanged += textBoxCCLine_TextChanged;
        textBoxBCCLine.TextChanged += textBoxBCCLine_TextChanged;
        textBoxFrom.TextChanged += textBoxFrom_TextChanged;
        textBoxSubject.TextChanged += textBoxSubject_TextChanged;
        fileTextBoxAndButtonAttachment.FilePathChanged +=
            fileTextBoxAndButtonAttachment_FilePathChanged;
        fileTextBoxAndButtonAttachment2.FilePathChanged +=
            fileTextBoxAndButtonAttachment2_FilePathChanged;
        fileTextBoxAndButtonAttachment3.FilePathChanged +=
            fileTextBoxAndButtonAttachment3_FilePathChanged;
        fileTextBoxAndButtonAttachment4.FilePathChanged +=
            fileTextBoxAndButtonAttachment4_FilePathChanged;
        fileTextBoxAndButtonAttachment5.FilePathChanged +=
            fileTextBoxAndButtonAttachment5_FilePathChanged;
        buttonWebConnection.Click += buttonWebConnection_Click;
        // WPF raises separate Checked and Unchecked events, so one handler is attached to both and
        // reads IsChecked itself.
        checkBoxHtml.Checked += checkBoxHtml_CheckedChanged;
        checkBoxHtml.Unchecked += checkBoxHtml_CheckedChanged;
        FillRecentCombo();
    }

    public override DesignerContext DesignerContext
    {
        get => _DesignerContext;
        // The same context object becomes the FileContextProvider of all five attachment pickers,
        // so they resolve files against the designer's context.
        set
        {
            _DesignerContext = value;
            fileTextBoxAndButtonAttachment.FileContextProvider = value;
            fileTextBoxAndButtonAttachment2.FileContextProvider = value;
            fileTextBoxAndButtonAttachment3.FileContextProvider = value;
            fileTextBoxAndButtonAttachment4.FileContextProvider = value;
            fileTextBoxAndButtonAttachment5.FileContextProvider = value;
        }
    }

    public new IFlowItemDataSendEmail Action
    {
        // Gives null when the base action does not implement IFlowItemDataSendEmail.
        get => base.Action as IFlowItemDataSendEmail;
        set => base.Action = value;
    }

    /// <summary>
    /// Gets value indicating whether there are any attachment listed in User's Interface
    /// </summary>
    public bool HasAttachment
    {
        // True when at least one of the five pickers has a non-null FilePath whose UncPath is not
        // blank. Visibility plays no part: if picker 1 is empty and picker 3 holds a path, the
        // result is true, while a UncPath of only spaces counts as empty.
        get
        {
            return !(
                    fileTextBoxAndButtonAttachment.FilePath is null
                    || string.IsNullOrWhiteSpace(fileTextBoxAndButtonAttachment.FilePath.UncPath)
                )
                || !(
                    fileTextBoxAndButtonAttachment2.FilePath is null
                    || string.IsNullOrWhiteSpace(
                        fileTextBoxAndButtonAttachment2.FilePath.UncPath
                    )
                )
                || !(
                    fileTextBoxAndButtonAttachment3.FilePath is null
                    || string.IsNullOrWhiteSpace(
                        fileTextBoxAndButtonAttachment3.FilePath.UncPath
                    )
                )
                || !(
                    fileTextBoxAndButtonAttachment4.FilePath is null
                    || string.IsNullOrWhiteSpace(
                        fileTextBoxAndButtonAttachment4.FilePath.UncPath
                    )
                )
                || !(
                    fileTextBoxAndButtonAttachment5.FilePath is null
                    || string.IsNullOrWhiteSpace(
                        fileTextBoxAndButtonAttachment5.FilePath.UncPath
                    )
                );
        }
    }

    private void FillRecentCombo() { }

    /// <summary>
    /// No refresh guard is set here, so assigning the controls can raise their change handlers,
    /// which write the same values back into Action.
    /// </summary>
    protected override void RefreshView()
    {
        textBoxSubject.Text = Action.Subject;
        richTextBoxMessage.Text = Action.Body;
        textBoxTo.Text = Action.To;
        textBoxFrom.Text = Action.From;
        textBoxCCLine.Text = Action.CC;
        textBoxBCCLine.Text = Action.BCC;
        checkBoxHtml.IsChecked = Action.IsBodyHtml;

        fileTextBoxAndButtonAttachment.FilePath = Action.AttachmentPath;
        fileTextBoxAndButtonAttachment2.FilePath = Action.AttachmentPath2;
        fileTextBoxAndButtonAttachment3.FilePath = Action.AttachmentPath3;
        fileTextBoxAndButtonAttachment4.FilePath = Action.AttachmentPath4;
        fileTextBoxAndButtonAttachment5.FilePath = Action.AttachmentPath5;

        // Runs after all five paths are assigned, so the cascade reflects the loaded values.
        UpdateAttachmentVisibility();

        // A missing connection shows as an empty string.
        textBoxConnectionInfo.Text = Action.EmailConnection?.ToString() ?? string.Empty;

        // Under OAuth2 the sender comes from the authenticated account (see RefreshInstance), so
        // the From box is locked.
        textBoxFrom.IsReadOnly = Action.OAuth2AuthenticatorInfo.UseOAuth2Authentication;
    }

    private void buttonSendTestEmail_Click(object? sender, EventArgs e)
    {
        // The dialog is modal, and its MailSetup is built from Action as it stands when the button
        // is pressed.
        var form = new FormSendTestEmailWPF { MailSetup = CreateMailSetup() };
        form.ShowDialog();
    }

    private MailSetup CreateMailSetup()
    {
        // If Action is null or has no EmailConnection, the MailSetup comes back with nothing
        // assigned, including FromAddress.
        MailSetup ms = new MailSetup();
        if (Action is { EmailConnection: not null })
        {
            ms.Host = Action.EmailConnection.Url;
            ms.Port = Action.EmailConnection.Port;
            // UserName.Value is dereferenced without a check, so the connection needs a non-null
            // UserName.
            ms.UserId = Action.EmailConnection.UserName.Value;
            ms.Password = Action.EmailConnection.Password;
            ms.FromAddress = Action.From;
            ms.UseSSL = Action.EmailConnection.RequireSSL;
        }
        return ms;
    }

    private void comboBoxRecent_SelectedIndexChanged(object sender, EventArgs e) { }

    /// <summary>
    /// Copies the attachments, BCC, Body, CC, Comment and EmailConnection from o into the current
    /// Action. To, From, Subject and IsBodyHtml are left as they are, and the view is not refreshed
    /// here.
    /// </summary>
    private void RefillCurrentObject(WorkflowItemDataSendEmail o)
    {
        IFlowItemDataSendEmail c = Action;
        c.AttachmentPath = o.AttachmentPath;
        c.AttachmentPath2 = o.AttachmentPath2;
        c.AttachmentPath3 = o.AttachmentPath3;
        c.AttachmentPath4 = o.AttachmentPath4;
        c.AttachmentPath5 = o.AttachmentPath5;

        c.BCC = o.BCC;
        c.Body = o.Body;
        c.CC = o.CC;
        c.Comment = o.Comment;
        c.EmailConnection = o.EmailConnection;
    }

    private void textBoxFrom_TextChanged(object? sender, EventArgs? e)
    {
        Action.From = textBoxFrom.Text;
    }

    public OAuth2AutheticatorInfoBase OAuth2AuthenticatorInfo
    {
        get => _OAuth2AuthenticatorInfo;
        set => _OAuth2AuthenticatorInfo = value;
    }

    private void buttonWebConnection_Click(object? sender, EventArgs? e)
    {
        // The dialog starts from the action's current connection; CheckUserSignedIn is called
        // before the dialog is shown.
        FormWebConnectionWPF f = new FormWebConnectionWPF(Action)
        {
            IsNeedsRepositioning = true,
            CurrentInstance = Action.EmailConnection,
        };

        f.CheckUserSignedIn();
        f.RecentMruTag = "EmailConnectInfo";

        var result = f.ShowDialog();

        // ShowDialog returns a nullable bool, and only an explicit true applies the chosen
        // connection.
        if (result == true)
        {
            RefreshInstance(f);
            // RefreshView follows RefreshInstance so that the connection text, the From address
            // and its read-only state show the new values.
            RefreshView();
        }
    }

    /// <summary>
    /// Stores the dialog's connection on Action. With OAuth2, it sets From to the authenticated
    /// user name and copies that user name onto the connection.
    /// </summary>
    private void RefreshInstance(FormWebConnectionWPF connectionForm)
    {
        Action.EmailConnection = connectionForm.CurrentInstance;

        if (Action.OAuth2AuthenticatorInfo.UseOAuth2Authentication)
        {
            Action.From = Action.EmailConnection.Authentication.UserName.Value;
            Action.EmailConnection.UserName = Action.EmailConnection.Authentication.UserName;
        }
        else
        {
            // When called from buttonWebConnection_Click, the RefreshView that follows resets
            // IsReadOnly to the OAuth2 flag, which is false in this branch.
            textBoxFrom.IsReadOnly = true;
        }
    }

    private void textBoxBCCLine_TextChanged(object? sender, EventArgs? e)
    {
        Action.BCC = textBoxBCCLine.Text;
    }

    private void textBoxCCLine_TextChanged(object? sender, EventArgs? e)
    {
        Action.CC = textBoxCCLine.Text;
    }

    private void textBoxTo_TextChanged(object sender, EventArgs? e)
    {
        Action.To = textBoxTo.Text;
    }

    private void textBoxSubject_TextChanged(object sender, EventArgs? e)
    {
        Action.Subject = textBoxSubject.Text;
    }

    private void textBoxMessage_TextChanged(object? sender, EventArgs? e)
    {
        Action.Body = richTextBoxMessage.Text;
    }

    private void fileTextBoxAndButtonAttachment_FilePathChanged(
        object? sender,
        EventArgs? e
    )
    {
        Action.AttachmentPath = fileTextBoxAndButtonAttachment.FilePath;
        UpdateAttachmentVisibility();
    }

    private void fileTextBoxAndButtonAttachment2_FilePathChanged(
        object? sender,
        EventArgs? e
    )
    {
        Action.AttachmentPath2 = fileTextBoxAndButtonAttachment2.FilePath;
        UpdateAttachmentVisibility();
    }

    private void fileTextBoxAndButtonAttachment3_FilePathChanged(
        object? sender,
        EventArgs? e
    )
    {
        Action.AttachmentPath3 = fileTextBoxAndButtonAttachment3.FilePath;
        UpdateAttachmentVisibility();
    }

    private void fileTextBoxAndButtonAttachment4_FilePathChanged(
        object? sender,
        EventArgs? e
    )
    {
        Action.AttachmentPath4 = fileTextBoxAndButtonAttachment4.FilePath;
        UpdateAttachmentVisibility();
    }

    private void fileTextBoxAndButtonAttachment5_FilePathChanged(
        object? sender,
        EventArgs? e
    )
    {
        Action.AttachmentPath5 = fileTextBoxAndButtonAttachment5.FilePath;
        UpdateAttachmentVisibility();
    }

    private void checkBoxHtml_CheckedChanged(object? sender, EventArgs? e)
    {
        Action.IsBodyHtml = checkBoxHtml.IsChecked ?? false;
    }

    /// <summary>
    /// Each picker from 2 to 5 is shown only when the picker before it has a non-null FilePath with
    /// a non-blank UncPath; picker 1 is not touched. For example, if picker 1 holds a path and
    /// picker 2 is empty, then 2 is visible and 3, 4 and 5 are collapsed. Collapsing a picker does
    /// not clear its path, so Action and HasAttachment can still see it.
    /// </summary>
    private void UpdateAttachmentVisibility()
    {
        fileTextBoxAndButtonAttachment2.Visibility =
            fileTextBoxAndButtonAttachment.FilePath is not null
            && !string.IsNullOrWhiteSpace(fileTextBoxAndButtonAttachment.FilePath.UncPath)
                ? Visibility.Visible
                : Visibility.Collapsed;
        fileTextBoxAndButtonAttachment3.Visibility =
            fileTextBoxAndButtonAttachment2.FilePath is not null
            && !string.IsNullOrWhiteSpace(fileTextBoxAndButtonAttachment2.FilePath.UncPath)
                ? Visibility.Visible
                : Visibility.Collapsed;
        fileTextBoxAndButtonAttachment4.Visibility =
            fileTextBoxAndButtonAttachment3.FilePath is not null
            && !string.IsNullOrWhiteSpace(fileTextBoxAndButtonAttachment3.FilePath.UncPath)
                ? Visibility.Visible
                : Visibility.Collapsed;
        fileTextBoxAndButtonAttachment5.Visibility =
            fileTextBoxAndButtonAttachment4.FilePath is not null
            && !string.IsNullOrWhiteSpace(fileTextBoxAndButtonAttachment4.FilePath.UncPath)
                ? Visibility.Visible
                : Visibility.Collapsed;
    }

    protected override void LocalizeStrings()
    {
        // Base strings are applied first, then this control's labels are set from the localized
        // resources.
        base.LocalizeStrings();

        labelServer.Content = Localizable.Controls.SendMailControl_label3_Text;
        labelMessage.Content = Localizable.Controls.SendMailControl_labelMessage_Text;
        labelSubject.Content = Localizable.Controls.SendMailControl_labelSubject_Text;
        labelBCC.Content = Localizable.Controls.SendMailControl_labelBCC_Text;
        labelTo.Content = Localizable.Controls.SendMailControl_label1_Text;
        labelFrom.Content = Localizable.Controls.SendMailControl_labelFrom_Text;
        labelCCLine.Content = Localizable.Controls.SendMailControl_labelCCLine_Text;
        labelAttachment.Content = Localizable.Controls.SendMailControl_label2_Text;
        checkBoxHtml.Content = Localizable.Controls.SendMailControl_checkBoxHtml_Text;
    }

    /// <summary>
    /// Keeps the text boxes sized to the grid columns after each layout pass. The connection box
    /// matches column 1, while the address and subject boxes span columns 1 to 3; for example,
    /// widths of 200, 50 and 30 give 280.
    /// </summary>
    private void myGrid_LayoutUpdated(object sender, EventArgs e)
    {
        textBoxConnectionInfo.Width = myGrid.ColumnDefinitions[1].ActualWidth;
        textBoxFrom.Width =
            myGrid.ColumnDefinitions[1].ActualWidth
            + myGrid.ColumnDefinitions[2].ActualWidth
            + myGrid.ColumnDefinitions[3].ActualWidth;
        textBoxTo.Width =
            myGrid.ColumnDefinitions[1].ActualWidth
            + myGrid.ColumnDefinitions[2].ActualWidth
            + myGrid.ColumnDefinitions[3].ActualWidth;
        textBoxSubject.Width =
            myGrid.ColumnDefinitions[1].ActualWidth
            + myGrid.ColumnDefinitions[2].ActualWidth
            + myGrid.ColumnDefinitions[3].ActualWidth;
        textBoxCCLine.Width =
            myGrid.ColumnDefinitions[1].ActualWidth
            + myGrid.ColumnDefinitions[2].ActualWidth
            + myGrid.ColumnDefinitions[3].ActualWidth;
        textBoxBCCLine.Width =
            myGrid.ColumnDefinitions[1].ActualWidth
            + myGrid.ColumnDefinitions[2].ActualWidth
            + myGrid.ColumnDefinitions[3].ActualWidth;
    }
}
