/*
 * A WPF editor panel for a cloud file workflow item: RefreshView copies the item into the
 * controls, and the change handlers write each edit back into the item. While RefreshView runs,
 * the _Refresh flag makes the handlers return at once, so programmatic updates are not echoed back
 * into the item. The action combo drives RefreshControls, which shows only the fields that action
 * uses. The two radio buttons switch between a named shared connection, listed from the designer's
 * document file connections, and the connection edited through the web-info dialog. Handlers are
 * attached in the constructor, detached on Unloaded and re-attached on Loaded.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace Selmerel.Controls.DataTransfer;

/// <summary>
/// Interaction logic for CloudConnectionFileControlWPF.xaml
/// </summary>
public partial class CloudConnectionFileControlWPF : FlowActionControlBaseWPF
{
	/// <summary>
	/// True only while RefreshView is pushing item values into the controls; each change handler
	/// checks it first, so assigning Text, IsChecked or CurrentEnumValue there does not write the
	/// same values back or run UpdateConnectionSelection a second time.
	/// </summary>
	private bool _Refresh;

	/// <summary>
	/// Action cast with "as", so this is null whenever Action is not a WorkflowItemDataCloudFile.
	/// </summary>
	private WorkflowItemDataCloudFile CloudItemData
	{
		get { return Action as WorkflowItemDataCloudFile; }
	}

	public CloudConnectionFileControlWPF() : base()
	{
		InitializeComponent();

        Unloaded += CloudConnectionFileControlWPF_Unloaded;
        Loaded += CloudConnectionFileControlWPF_Loaded;

        // The combo lists FtpFileAction values; the selection handler casts CurrentEnumValue back
        // to FtpFileAction, so this type and that cast must agree.
        comboBoxAction.EnumType = typeof(FtpFileAction);

        // Attaching here makes the control respond before its first Loaded event; Loaded then
        // detaches and re-attaches, so this does not lead to double subscriptions.
        AttachHandlers();
		// Subscribed here only, outside AttachHandlers, so Unloaded leaves this handler attached.
		buttonWebInfo.Click += buttonWebInfo_Click;

        // Starts the local picker as a single-file reader of delimited text; RefreshControls later
        // switches IsDirectory on for RemoteDirList only.
        fileTextBoxAndButtonLocalFile.AllowFileEdit = true;
        fileTextBoxAndButtonLocalFile.AllowSkinning = true;
        fileTextBoxAndButtonLocalFile.ApplyControlFormatting = false;
        fileTextBoxAndButtonLocalFile.DesignerContext = null;
        fileTextBoxAndButtonLocalFile.DirectoryDefaultTag = "GeneralDirectory";
        fileTextBoxAndButtonLocalFile.FileContext = null;
        fileTextBoxAndButtonLocalFile.FilePathLabelText = "Path";
        fileTextBoxAndButtonLocalFile.FileTypes = new[]
		{
			FileType.TextDelimited
		};
        fileTextBoxAndButtonLocalFile.FileUsage = FileUsage.Read;
        fileTextBoxAndButtonLocalFile.IsDirectory = false;
        fileTextBoxAndButtonLocalFile.RemoveLeftMargin = false;
    }

    private void CloudConnectionFileControlWPF_Loaded(object sender, RoutedEventArgs e)
    {
        // Detaching first matters because removing a handler that is not subscribed is a no-op, so
        // detach-then-attach leaves exactly one subscription per event however many times Loaded
        // fires.
        CloudConnectionFileControlWPF_Unloaded(sender, e);
        AttachHandlers();
    }

    /// <summary>
    /// Subscribes the handlers that Unloaded detaches. Called from the constructor and again on
    /// Loaded.
    /// </summary>
    private void AttachHandlers()
    {
        textBoxRemotePath.TextChanged += TextBoxRemotePath_TextChanged;
        textBoxContainer.TextChanged += TextBoxContainer_TextChanged;
        textBoxNewFileName.TextChanged += TextBoxNewFileName_TextChanged;

        buttonRemotePath.Click += buttonRemotePath_Click;

        fileTextBoxAndButtonLocalFile.FilePathChanged += FileTextBoxAndButtonLocal_FilePathChanged;

        radioButtonShared.Checked += RadioButtonShared_CheckedChanged;
        radioButtonSpecifyConnection.Checked += RadioButtonSpecifyConnection_CheckedChanged;
        radioButtonShared.Unchecked += RadioButtonShared_CheckedChanged;
        radioButtonSpecifyConnection.Unchecked += RadioButtonSpecifyConnection_CheckedChanged;

        comboBoxAction.SelectionChanged += ComboBoxAction_SelectedIndexChanged;
        comboBoxSharedConnection.SelectionChanged += ComboBoxSharedConnection_SelectedIndexChanged;
    }

    /// <summary>
    /// Must mirror AttachHandlers exactly: a handler added there but not removed here would be
    /// subscribed twice on the next Loaded.
    /// </summary>
    private void CloudConnectionFileControlWPF_Unloaded(object sender, RoutedEventArgs e)
    {
        textBoxRemotePath.TextChanged -= TextBoxRemotePath_TextChanged;
        textBoxContainer.TextChanged -= TextBoxContainer_TextChanged;
        textBoxNewFileName.TextChanged -= TextBoxNewFileName_TextChanged;

        buttonRemotePath.Click -= buttonRemotePath_Click;

        fileTextBoxAndButtonLocalFile.FilePathChanged -= FileTextBoxAndButtonLocal_FilePathChanged;

        radioButtonShared.Checked -= RadioButtonShared_CheckedChanged;
        radioButtonSpecifyConnection.Checked -= RadioButtonSpecifyConnection_CheckedChanged;
        radioButtonShared.Unchecked -= RadioButtonShared_CheckedChanged;
        radioButtonSpecifyConnection.Unchecked -= RadioButtonSpecifyConnection_CheckedChanged;

        comboBoxAction.SelectionChanged -= ComboBoxAction_SelectedIndexChanged;
        comboBoxSharedConnection.SelectionChanged -= ComboBoxSharedConnection_SelectedIndexChanged;
    }

    /// <summary>
    /// Copies the text unchanged into the connection's FilePath, so an empty box stores an empty
    /// string.
    /// </summary>
    private void TextBoxRemotePath_TextChanged(object sender, EventArgs e)
	{
		if (_Refresh) return;
		CloudItemData.CloudConnection.FilePath = textBoxRemotePath.Text;
	}

	private void TextBoxContainer_TextChanged(object sender, EventArgs e)
	{
		if (_Refresh) return;
		CloudItemData.CloudConnection.Container = textBoxContainer.Text;
	}

	private void TextBoxNewFileName_TextChanged(object sender, EventArgs e)
	{
		if (_Refresh) return;
		CloudItemData.NewFileName = textBoxNewFileName.Text;
	}

	/// <summary>
	/// Opens the cloud browser on the item's connection, provider and container; a confirmed
	/// choice's Name goes into textBoxRemotePath, whose TextChanged handler then stores it in
	/// CloudConnection.FilePath. Any exception from building or showing the dialog is reported in
	/// an error box instead of propagating.
	/// </summary>
	private void buttonRemotePath_Click(object sender, EventArgs e)
	{
		try
		{
			var dlg = new CloudFileDialogWPF
			{
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};

			dlg.SetProvider(CloudItemData.CloudConnection.Connection, CloudItemData.GetProvider(), CloudItemData.CloudConnection.Container);

			if (dlg.ShowDialog() == true)
				textBoxRemotePath.Text = dlg.SelectedItem.Name;
		}
		catch (Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}

	/// <summary>
	/// The dialog receives a new FtpConnectInfo built from the current WebInfo; the item's WebInfo
	/// is reassigned, and the button label refreshed, only when the dialog returns true.
	/// </summary>
	private void buttonWebInfo_Click(object sender, EventArgs e)
	{
		var dlg = new FormWebConnection2WPF
		{
			WindowStartupLocation = WindowStartupLocation.CenterOwner,
			CurrentInstance = new FtpConnectInfo(CloudItemData.CloudConnection.WebInfo)
		};

		if (dlg.ShowDialog() == true)
		{
			CloudItemData.CloudConnection.WebInfo = dlg.CurrentInstance;
			RefreshWebInfoLabel();
		}
	}

	private void FileTextBoxAndButtonLocal_FilePathChanged(object sender, EventArgs e)
	{
		if (_Refresh) return;
		// Only the Path string of the picker's FilePath is kept in the item.
		CloudItemData.LocalPath = fileTextBoxAndButtonLocalFile.FilePath.Path;
	}

	/// <summary>
	/// Checked and Unchecked of both radio buttons all end up in UpdateConnectionSelection, so one
	/// switch runs it twice; it reads the radio state rather than the event, so both runs reach the
	/// same result.
	/// </summary>
	private void RadioButtonShared_CheckedChanged(object sender, EventArgs e)
	{
		if (_Refresh) return;
		UpdateConnectionSelection();
	}

	private void RadioButtonSpecifyConnection_CheckedChanged(object sender, EventArgs e)
	{
		if (_Refresh) return;
		UpdateConnectionSelection();
	}

    private void ComboBoxAction_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Returns when no item is bound or no enum value is chosen; otherwise it stores the action
        // and reruns RefreshControls so the visible fields follow the new action.
        if (_Refresh || CloudItemData == null || comboBoxAction == null || comboBoxAction.CurrentEnumValue == null) return;
        CloudItemData.FileAction = (FtpFileAction)comboBoxAction.CurrentEnumValue;
        RefreshControls();
    }

    private void ComboBoxSharedConnection_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_Refresh) return;
        // With nothing selected the null-conditional chain yields null, and SharedConnectionName
        // is set to null.
        CloudItemData.CloudConnection.SharedConnectionName = comboBoxSharedConnection?.SelectedItem?.ToString();
    }

	/// <summary>
	/// Rebuilds the combo from the keys of the document's FileConnections; without a
	/// DesignerContext the existing items are left as they are.
	/// </summary>
	private void FillSharedCombo()
	{
		if (DesignerContext == null) return;

		comboBoxSharedConnection.Items.Clear();
		foreach (var key in DesignerContext.DocumentContext.FileConnections.Keys.Cast<object>().ToArray())
			comboBoxSharedConnection.Items.Add(key);
	}

    protected override void RefreshView()
    {
        _Refresh = true;

        RefreshWebInfoLabel();
        // This raises SelectionChanged, which is ignored while _Refresh is true, so
        // RefreshControls is called explicitly below.
        comboBoxAction.CurrentEnumValue = CloudItemData.FileAction;
        textBoxRemotePath.Text = CloudItemData.CloudConnection.FilePath;
        textBoxContainer.Text = CloudItemData.CloudConnection.Container;
        textBoxNewFileName.Text = CloudItemData.NewFileName;
        fileTextBoxAndButtonLocalFile.FilePath = new FilePath(CloudItemData.LocalPath, true);

        // Only one button is set; the group unchecks the other, and UpdateConnectionSelection
        // writes the same SharingConnection value back.
        if (CloudItemData.CloudConnection.SharingConnection)
            radioButtonShared.IsChecked = true;
        else
            radioButtonSpecifyConnection.IsChecked = true;

        RefreshControls();
        UpdateConnectionSelection();

        _Refresh = false;
    }

	/// <summary>
	/// Shows only the fields the chosen action uses. Hidden keeps the local path box's space;
	/// Collapsed removes the name row. Other actions show the local file box and hide the name row.
	/// </summary>
	private void RefreshControls()
	{
        // RemoteDirList is the only branch that makes the picker choose a directory; every other
        // branch sets IsDirectory back to false, so switching away restores file mode. For
        // example, choosing Rename shows the name row and hides the local group.
        if (CloudItemData.FileAction == FtpFileAction.RemoteDirList)
		{
			labelNewFileName.Visibility = Visibility.Collapsed;
			textBoxNewFileName.Visibility = Visibility.Collapsed;

			fileTextBoxAndButtonLocalFile.IsDirectory = true;
			groupBoxLocalPath.Visibility = Visibility.Visible;
		}
        else if (CloudItemData.FileAction == FtpFileAction.LocalDirList)
		{
			labelNewFileName.Visibility = Visibility.Collapsed;
			textBoxNewFileName.Visibility = Visibility.Collapsed;

			fileTextBoxAndButtonLocalFile.IsDirectory = false;
			groupBoxLocalPath.Visibility = Visibility.Visible;
		}
		else if (CloudItemData.FileAction == FtpFileAction.GetRemoteFileNames)
		{
			labelNewFileName.Visibility = Visibility.Collapsed;
			textBoxNewFileName.Visibility = Visibility.Collapsed;

			fileTextBoxAndButtonLocalFile.IsDirectory = false;
			groupBoxLocalPath.Visibility = Visibility.Hidden; // do not show local file
		}
        else if (CloudItemData.FileAction == FtpFileAction.Rename)
		{
			labelNewFileName.Visibility = Visibility.Visible;
			textBoxNewFileName.Visibility = Visibility.Visible;

			fileTextBoxAndButtonLocalFile.IsDirectory = false;
			groupBoxLocalPath.Visibility = Visibility.Hidden;
		}
        else if (CloudItemData.FileAction == FtpFileAction.MakeRemoteDir)
		{
			labelNewFileName.Visibility = Visibility.Visible;
			textBoxNewFileName.Visibility = Visibility.Visible;

			fileTextBoxAndButtonLocalFile.IsDirectory = false;
			groupBoxLocalPath.Visibility = Visibility.Hidden;
		}
		else
		{
			labelNewFileName.Visibility = Visibility.Collapsed;
			textBoxNewFileName.Visibility = Visibility.Collapsed;

			fileTextBoxAndButtonLocalFile.IsDirectory = false;
			groupBoxLocalPath.Visibility = Visibility.Visible;
		}
	}

	private void RefreshWebInfoLabel()
	{
		// Shows the connection's ToString text only for a non-local provider; a null WebInfo or a
		// Local provider leaves the button blank.
		if (CloudItemData.CloudConnection.WebInfo != null && CloudItemData.CloudConnection.WebInfo.ProviderType != FSProviderType.Local)
			buttonWebInfo.Content = CloudItemData.CloudConnection.WebInfo.ToString();
		else
			buttonWebInfo.Content = "";
	}

	/// <summary>
	/// Refills the shared list, then applies the checked mode to the controls and to
	/// SharingConnection. In shared mode the stored name is reselected only if it is still among
	/// the refreshed keys. In specify mode the button text "..." replaces whatever
	/// RefreshWebInfoLabel set, so after RefreshView the button shows "..." until the web-info
	/// dialog is confirmed. With neither button checked nothing changes.
	/// </summary>
	private void UpdateConnectionSelection()
	{
		FillSharedCombo();

		if (radioButtonShared.IsChecked == true)
		{
			comboBoxSharedConnection.IsEnabled = true;
			buttonWebInfo.IsEnabled = false;
			buttonWebInfo.Content = "";
			CloudItemData.CloudConnection.SharingConnection = true;

			if (!string.IsNullOrEmpty(CloudItemData.CloudConnection.SharedConnectionName) &&
				comboBoxSharedConnection.Items.Contains(CloudItemData.CloudConnection.SharedConnectionName))
			{
				comboBoxSharedConnection.SelectedItem = CloudItemData.CloudConnection.SharedConnectionName;
			}
		}
		else if (radioButtonSpecifyConnection.IsChecked == true)
		{
			comboBoxSharedConnection.IsEnabled = false;
			buttonWebInfo.IsEnabled = true;
			buttonWebInfo.Content = "...";
			CloudItemData.CloudConnection.SharingConnection = false;
		}
	}
}
