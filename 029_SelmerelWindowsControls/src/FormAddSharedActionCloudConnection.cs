/*
 * A dialog for defining a new shared FTP-type connection, pre-filled with a name that the file
 * context does not already use. The constructor restores the last saved size and then seeds the
 * embedded connection control. On OK the connection is tested. Only a passing test registers it
 * with the file context, records it in the recent-items list and lets the dialog close. Every
 * close stores the current width and height, and the next instance reads them back under the same
 * tags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;

namespace Selmerel.WindowsControls { 

public class FormAddSharedActionCloudConnection : OKCancelDialogForm
{
	private IFileContext FileContext;
	private const string DefaultWidthTag = "AddSharedActionWebConnectionDefaultWidth";
	private const string DefaultHeightTag = "AddSharedActionWebConnectionDefaultHeight";
	private IContainer components = null;
	private CloudConnectionControl2 webConnectionControl21;
	private TableLayoutPanel tableLayoutPanel1;

	/// <summary>
	/// Each read runs a fresh connection test, so the OK handler tests the connection exactly once
	/// per click.
	/// </summary>
	private bool ConnectionSuccessful => webConnectionControl21.TestConnection();

	public FormAddSharedActionCloudConnection(IFileContext fileContext)
	{
		FileContext = fileContext;
		InitializeComponent();
		RestoreDefaultSize();
		// This must come after InitializeComponent, which creates the control. It also relies on
		// FileContext being assigned above, because GetUniqueName reads its connections.
		webConnectionControl21.Connection = new FtpConnectInfo
		{
			sharedConnectionName = GetUniqueName(),
			Type = FSConnectionType.FtpServer
		};
	}

	protected override void bitmapButtonOK_Click(object sender, EventArgs e)
	{
		if (ConnectionSuccessful)
		{
			// With a null file context, registration is skipped, but the recent-items entry is
			// still added and the dialog still closes.
			FileContext?.AddFileConnectionInfo(webConnectionControl21.Connection.sharedConnectionName, webConnectionControl21.Connection);
			AddtoMRUItemList();
			base.bitmapButtonOK_Click(sender, e);
		}
		else
		{
			// A result of None keeps the modal dialog open, so the user can correct the settings
			// after a failed test.
			base.DialogResult = DialogResult.None;
		}
	}

	private void RestoreDefaultSize()
	{
		// A missing or non-numeric stored value leaves the designer size in place.
		if (int.TryParse(JaldaLinContext.UserContext.Retrieve("AddSharedActionWebConnectionDefaultWidth"), out var result))
		{
			base.Width = result;
		}
		if (int.TryParse(JaldaLinContext.UserContext.Retrieve("AddSharedActionWebConnectionDefaultHeight"), out var result2))
		{
			base.Height = result2;
		}
	}

	private void AddtoMRUItemList()
	{
		if (string.IsNullOrEmpty(webConnectionControl21.MruTagName))
		{
			return;
		}
		if (webConnectionControl21.Connection != null)
		{
			// The entry stores the connection serialized as XML. Its label is the provider type's
			// description followed directly by the connection name.
			new MruManager().AddInstance(webConnectionControl21.MruTagName, XmlConverter.ClassObjectToXml(webConnectionControl21.Connection), webConnectionControl21.Connection.ProviderType.GetDescription() + webConnectionControl21.Connection.sharedConnectionName);
		}
	}

	/// <summary>
	/// The suffix counter starts at 1. If the connections already hold the base word W and W_1, the
	/// loop returns W_2. A null dictionary returns W unchanged.
	/// </summary>
	private string GetUniqueName()
	{
		string connection = Localizable.Strings.Connection;
		string text = connection;
		Dictionary<string, FtpConnectInfo> fileConnections = FileContext?.FileConnections;
		int num = 1;
		while (fileConnections != null && fileConnections.ContainsKey(text))
		{
			text = connection + "_" + num;
			num++;
		}
		return text;
	}

	/// <summary>
	/// This runs on every close, including Cancel and a failed OK, so the size is saved either way.
	/// </summary>
	private void FormAddSharedActionWebConnection_FormClosing(object sender, FormClosingEventArgs e)
	{
		JaldaLinContext.UserContext.DepositDefault("AddSharedActionWebConnectionDefaultWidth", base.Width.ToString());
		JaldaLinContext.UserContext.DepositDefault("AddSharedActionWebConnectionDefaultHeight", base.Height.ToString());
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.webConnectionControl21 = new Selmerel.WindowsControls.CloudConnectionControl2();
		this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
		this.panelBody.SuspendLayout();
		this.tableLayoutPanel1.SuspendLayout();
		base.SuspendLayout();
		this.panelBody.Controls.Add(this.tableLayoutPanel1);
		this.panelBody.Size = new System.Drawing.Size(603, 517);
		this.webConnectionControl21.AllowSkinning = true;
		this.webConnectionControl21.ApplyControlFormatting = false;
		this.webConnectionControl21.AutoScroll = true;
		this.webConnectionControl21.Connection = null;
		this.webConnectionControl21.DefaultPortNumber = 0;
		this.webConnectionControl21.Dock = System.Windows.Forms.DockStyle.Fill;
		this.webConnectionControl21.Location = new System.Drawing.Point(3, 3);
		this.webConnectionControl21.Name = "webConnectionControl21";
		this.webConnectionControl21.Size = new System.Drawing.Size(597, 511);
		this.webConnectionControl21.TabIndex = 0;
		this.tableLayoutPanel1.ColumnCount = 1;
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
		this.tableLayoutPanel1.Controls.Add(this.webConnectionControl21, 0, 0);
		this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanel1.Name = "tableLayoutPanel1";
		this.tableLayoutPanel1.RowCount = 1;
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
		this.tableLayoutPanel1.Size = new System.Drawing.Size(603, 517);
		this.tableLayoutPanel1.TabIndex = 1;
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.ClientSize = new System.Drawing.Size(603, 540);
		this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
		base.Name = "FormAddSharedActionWebConnection";
		base.ShowCancel = true;
		this.helpProvider.SetShowHelp(this, true);
		this.Text = "Add a Cloud Connection";
		this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(FormAddSharedActionWebConnection_FormClosing);
		this.panelBody.ResumeLayout(false);
		this.tableLayoutPanel1.ResumeLayout(false);
		base.ResumeLayout(false);
	}

}
}
