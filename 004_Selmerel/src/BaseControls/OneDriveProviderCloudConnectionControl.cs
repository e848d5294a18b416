/*
 * A WinForms control that shows and fills in the refresh token of an FtpConnectInfo's
 * authentication settings by running a browser login. Setting Connection copies the stored token
 * into the text box, and edits in the box are written back to the token unless that copy is in
 * progress. The Authenticate button clears the token and gets a provider from a CloudConnection.
 * It opens a login form with the provider's authorization URL and exchanges the returned code for
 * refresh and access tokens. It then raises OnAuthenticated and redraws the box, and any exception
 * is shown in an error box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
	public class OneDriveProviderCloudConnectionControl : BaseUserControl,ICloudControl 
	{
		private FtpConnectInfo _Connection;
		/// <summary>
		/// Stays true only while RefreshView writes the text box, so the TextChanged handler does
		/// not write the same value back into the connection.
		/// </summary>
		private bool _Refresh;

		public FtpConnectInfo Connection
		{
			get { return _Connection; }
			// RefreshView reads Connection.Authentication right away, so the assigned connection
			// needs its authentication object in place.
			set {_Connection = value;RefreshView();}
		}
    
		public event EventHandler OnAuthenticated;

	    public OneDriveProviderCloudConnectionControl()
	    {
	      InitializeComponent();
	      textBoxRefreshKey.TextChanged += TextBoxRefreshKey_TextChanged;
	      buttonGenerate.Click += buttonGenerate_Click;

	    }

		private void TextBoxRefreshKey_TextChanged(object sender, EventArgs e)
		{
			if (_Refresh)
				return;

			// Runs for user edits only, and needs Connection to be set.
			Connection.Authentication.RefreshToken = textBoxRefreshKey.Text;
		}


		private void RefreshView()
		{
			_Refresh = true;
			
			textBoxRefreshKey.Text=Connection.Authentication.RefreshToken;

			_Refresh = false;
		}
		
	  private void buttonGenerate_Click(object sender, EventArgs e)
	  {
	    try
	    {
	      Generate();
	      // Runs only when Generate returns without throwing, so the text box shows the newly
	      // obtained token.
	      RefreshView();
	    }
	    catch (Exception exception)
	    {
	      InfoBox.ShowError(exception);
	}
		}

	  /// <summary>
	  /// The token is cleared first, so an empty login code leaves the refresh token empty.
	  /// </summary>
	  private void Generate()
	  {
	      // generate a request token for the user
            Connection.Authentication.RefreshToken = string.Empty;

			  // The CloudConnection is disposed once the provider calls and the event are done.
			  using (Transfer.CloudConnection cc = new Transfer.CloudConnection {WebInfo = Connection })
			  {
				  Core.Files.IFSProvider ifs = cc.GetProvider();

				  // open a browser window with Login request token
				  string code =
					  FormOauth2Login.AuthorizeOneDrive(ifs.GetAuthorizationURL(cc.Connection));

				  // setup the connect information on the screen
				  if (code != string.Empty)
				  {
					  Connection.Authentication.RefreshToken = ifs.GetRefreshToken(cc.Connection, code);
					  // The access token is requested only when the exchange gave a non-empty
					  // refresh token.
					  if(Connection.Authentication.RefreshToken != string.Empty)
						  Connection.Authentication.AccessToken = ifs.GetAccessToken(cc.Connection);
				  }

				  // Raised whether or not a login code came back.
				  OnAuthenticated?.Invoke(this,new EventArgs());
			  }
	  }

    protected override void LocalizeStrings()
    {
      base.LocalizeStrings();
      buttonGenerate.Text = Localizable.Controls.AuthenticateButton_Text;
      labelToken.Text = Localizable.Controls.AuthenticateButton_Text;
      // This later assignment sets labelToken's final text.
      this.labelToken.Text = Localizable.Controls.labelRefreshKey_Text;
	  this.label1.Text = Localizable.Controls.labelApp_text;
	  this.label2.Text = Localizable.Controls.LabelLorlavia_Text;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

		#region Component Designer generated code
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		private void InitializeComponent()
        {
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            buttonGenerate = new System.Windows.Forms.Button();
            textBoxRefreshKey = new System.Windows.Forms.TextBox();
            labelToken = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 128F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(buttonGenerate, 1, 2);
            tableLayoutPanel1.Controls.Add(textBoxRefreshKey, 1, 1);
            tableLayoutPanel1.Controls.Add(labelToken, 0, 1);
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(label2, 1, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(462, 80);
            tableLayoutPanel1.TabIndex = 4;
            // 
            // buttonGenerate
            // 
            buttonGenerate.BackColor = System.Drawing.SystemColors.Window;
            buttonGenerate.Location = new System.Drawing.Point(131, 54);
            buttonGenerate.Name = "buttonGenerate";
            buttonGenerate.Size = new System.Drawing.Size(180, 23);
            buttonGenerate.TabIndex = 14;
            buttonGenerate.Text = "Authenticate";
            buttonGenerate.UseVisualStyleBackColor = false;
            // 
            // textBoxRefreshKey
            // 
            textBoxRefreshKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            textBoxRefreshKey.BackColor = System.Drawing.SystemColors.Window;
            textBoxRefreshKey.Location = new System.Drawing.Point(131, 28);
            textBoxRefreshKey.Name = "textBoxRefreshKey";
            textBoxRefreshKey.Size = new System.Drawing.Size(328, 20);
            textBoxRefreshKey.TabIndex = 11;
            textBoxRefreshKey.Visible = false;
            // 
            // labelToken
            // 
            labelToken.AutoSize = true;
            labelToken.BackColor = System.Drawing.SystemColors.Window;
            labelToken.Location = new System.Drawing.Point(3, 25);
            labelToken.Name = "labelToken";
            labelToken.Padding = new System.Windows.Forms.Padding(6, 6, 0, 0);
            labelToken.Size = new System.Drawing.Size(74, 19);
            labelToken.TabIndex = 9;
            labelToken.Text = "Refresh Key:";
            labelToken.Visible = false;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = System.Drawing.SystemColors.Window;
            label1.Location = new System.Drawing.Point(3, 0);
            label1.Name = "label1";
            label1.Padding = new System.Windows.Forms.Padding(6, 6, 0, 0);
            label1.Size = new System.Drawing.Size(35, 19);
            label1.TabIndex = 15;
            label1.Text = "App:";
            label1.Visible = false;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BackColor = System.Drawing.SystemColors.Window;
            label2.Location = new System.Drawing.Point(131, 0);
            label2.Name = "label2";
            label2.Padding = new System.Windows.Forms.Padding(6, 6, 0, 6);
            label2.Size = new System.Drawing.Size(66, 25);
            label2.TabIndex = 16;
            label2.Text = "Lorlavia";
            label2.Visible = false;
            // 
            // GoogleDriveProviderCloudConnectionControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            Controls.Add(tableLayoutPanel1);
            Name = "GoogleDriveProviderCloudConnectionControl";
            Size = new System.Drawing.Size(462, 107);
            tableLayoutPanel1.ResumeLayout(true);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }


	    #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TextBox textBoxRefreshKey;
        protected System.Windows.Forms.Label labelToken;
        private System.Windows.Forms.Button buttonGenerate;
        protected System.Windows.Forms.Label label1;
        protected System.Windows.Forms.Label label2;

    }
}
