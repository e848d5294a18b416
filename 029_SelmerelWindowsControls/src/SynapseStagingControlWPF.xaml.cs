/*
 * Edits the staging storage part of an FtpConnectInfo: the user picks one of two Azure storage
 * provider types, and an embedded AzureProviderCloudConnectionControlWPF bound to the same object
 * edits its authentication. Containers are listed from storage when their drop-down opens, and the
 * container row is shown only while an authentication method is set. TestConnection validates the
 * settings and throws on failure; the button handler turns that into a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;

namespace Selmerel.WindowsControls;

public partial class SynapseStagingControlWPF : BaseUserControlWPF
{
	/// <summary>
	/// Shared, mutable settings object; every embedded provider control edits this same instance.
	/// </summary>
	private FtpConnectInfo FtpConnectInfo;

	public SynapseStagingControlWPF(FtpConnectInfo ftpConnectInfo)
	{
		FtpConnectInfo = ftpConnectInfo;
		InitializeComponent();
		FillProviderComboBox();
		RefreshView();
		// Handlers are attached after the first RefreshView, so its initial selections do not
		// reach them.
		comboBoxProvider.SelectionChanged += ComboBoxProvider_SelectedValueChanged;
		comboBoxContainer.DropDownOpened += ComboBoxContainer_DropDown;
		comboBoxContainer.SelectionChanged += ComboBoxContainer_SelectedIndexChanged;
		buttonTestConnection.Click += ButtonTestConnection_Click;
	}

	private void ButtonTestConnection_Click(object sender, EventArgs e)
	{
		// The success message is shown only when TestConnection returns without throwing; the
		// container is not checked here.
		try
		{
			TestConnection();
		}
		catch (Exception ex)
		{
			InfoBoxWPF.ShowError(ex.Message);
			return;
		}
		InfoBoxWPF.ShowMessage(Localizable.Messages.ConnectionIsSuccessful.Text);
	}

	/// <summary>
	/// Normalises the settings as it draws them: with ProviderType None and RootPath null, the
	/// container list holds "", Gen1 is selected, and FtpConnectInfo ends with RootPath "" and
	/// ProviderType AzureDataLakeStorageGen1.
	/// </summary>
	private void RefreshView()
	{
		comboBoxContainer.Items.Clear();
		comboBoxContainer.Items.Add(FtpConnectInfo.RootPath ?? string.Empty);
		comboBoxContainer.SelectedItem = string.IsNullOrEmpty(FtpConnectInfo.RootPath) ? "" : FtpConnectInfo.RootPath;
		comboBoxProvider.SelectedItem = ((FtpConnectInfo.ProviderType == FSProviderType.None) ? EnumProcessor.GetDescription(FSProviderType.AzureDataLakeStorageGen1) : EnumProcessor.GetDescription(FtpConnectInfo.ProviderType));
		FtpConnectInfo.RootPath = ((comboBoxContainer.SelectedItem == null) ? "" : comboBoxContainer.SelectedItem.ToString());
		// Converts the selected description text back to its enum value.
		FtpConnectInfo.ProviderType = (FSProviderType)FSProviderType.None.GetValueForDescription(comboBoxProvider.SelectedItem.ToString());
		AuthChanged(this, EventArgs.Empty);
		SetControl();
	}

	private void ComboBoxContainer_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Empty selections are ignored, so clearing the list does not erase the stored RootPath.
		if (comboBoxContainer.SelectedItem != null && !string.IsNullOrEmpty(comboBoxContainer.SelectedItem.ToString()))
		{
			FtpConnectInfo.RootPath = comboBoxContainer.SelectedItem.ToString();
		}
	}

	private void ComboBoxContainer_DropDown(object sender, EventArgs e)
	{
		// The list is reloaded from storage each time it opens.
		FillContainersComboBox();
	}

	private void ComboBoxProvider_SelectedValueChanged(object sender, EventArgs e)
	{
		if (comboBoxProvider.SelectedItem != null && !string.IsNullOrEmpty(comboBoxProvider.SelectedItem.ToString()))
		{
			FSProviderType connectionType = (FSProviderType)FSProviderType.None.GetValueForDescription(comboBoxProvider.SelectedItem.ToString());
			FtpConnectInfo.ProviderType = connectionType;
			SetControl();
		}
	}

	/// <summary>
	/// Replaces the provider panel with a new control bound to FtpConnectInfo; subscribing to its
	/// AuthChanged keeps the container row in step with authentication edits.
	/// </summary>
	private void SetControl()
	{
		panelProvider.Children.Clear();
		AzureProviderCloudConnectionControlWPF obj = new AzureProviderCloudConnectionControlWPF
		{
			Connection = FtpConnectInfo
		};
		obj.IsStagingConnection = true;
		obj.AuthChanged += AuthChanged;
		panelProvider.Children.Add(obj);
	}

	private void AuthChanged(object sender, EventArgs e)
	{
		// With no authentication method there is nothing to list containers from, so the row is
		// hidden.
		if (FtpConnectInfo.Authentication.AuthenticationMethod == AuthenticationMethod.None)
		{
			labelContainer.Visibility = Visibility.Collapsed;
			comboBoxContainer.Visibility = Visibility.Collapsed;
		}
		else
		{
			labelContainer.Visibility = Visibility.Visible;
			comboBoxContainer.Visibility = Visibility.Visible;
		}
	}

	private void FillContainersComboBox()
	{
		// Key and secret are both required before any storage call is made.
		if (string.IsNullOrEmpty(FtpConnectInfo.Authentication.ConsumerKey.Value) || string.IsNullOrEmpty(FtpConnectInfo.Authentication.ConsumerSecret.Value))
		{
			InfoBoxWPF.ShowError(Localizable.Messages.ConnectionInformationMustBeProvided.Text);
			return;
		}
		FSFileProviderMicrosoftAzure fSProvider = GetFSProvider();
		FSConnectionMicrosoftAzure connection = (FSConnectionMicrosoftAzure)FtpConnectInfo.GetProvider()?.CreateConnection(FtpConnectInfo, false);
		try
		{
			string[] containers = fSProvider.GetContainers(connection);
			// Cleared only after GetContainers succeeds, so a failure leaves the previous list in
			// place.
			comboBoxContainer.Items.Clear();
			containers.ForEach(delegate(string e)
			{
				comboBoxContainer.Items.Add(e);
			});
		}
		catch (Exception ex)
		{
			InfoBoxWPF.ShowError(ex.Message);
		}
	}

	public void TestConnection(bool checkContainer = false)
	{
		try
		{
			// With checkContainer true, RootPath is also required, but only when an authentication
			// method is set: an empty RootPath with method None still passes.
			if (string.IsNullOrEmpty(FtpConnectInfo.Authentication.ConsumerKey.Value) || string.IsNullOrEmpty(FtpConnectInfo.Authentication.ConsumerSecret.Value) || (checkContainer && string.IsNullOrEmpty(FtpConnectInfo.RootPath) && FtpConnectInfo.Authentication.AuthenticationMethod != AuthenticationMethod.None))
			{
				throw new Exception(Localizable.Messages.ConnectionInformationMustBeProvided.Text);
			}
			FSConnectionMicrosoftAzure connection = (FSConnectionMicrosoftAzure)FtpConnectInfo.GetProvider()?.CreateConnection(FtpConnectInfo, false);
			connection.TestConnection();
		}
		catch (Exception)
		{
			throw;
		}
	}

	private FSFileProviderMicrosoftAzure GetFSProvider()
	{
		// Maps the selected provider type to its file provider; any other type yields null.
		return FtpConnectInfo.ProviderType switch
		{
			FSProviderType.AzureDataLakeStorageGen1 => new FSFileProviderMicrosoftAzure(), 
			FSProviderType.AzureDataLake => new FSFileProviderMicrosoftAzureDataLake(), 
			_ => null, 
		};
	}

	private void FillProviderComboBox()
	{
		comboBoxProvider.Items.Clear();
		// Only these two provider types are offered, with Gen1 preselected.
		comboBoxProvider.Items.Add(EnumProcessor.GetDescription(FSProviderType.AzureDataLakeStorageGen1));
		comboBoxProvider.Items.Add(EnumProcessor.GetDescription(FSProviderType.AzureDataLake));
		comboBoxProvider.SelectedItem = EnumProcessor.GetDescription(FSProviderType.AzureDataLakeStorageGen1);
	}
}
