/*
 * Edits Redshift connection settings on top of BaseConnectionControl: a schema name and optional
 * Amazon S3 staging credentials and bucket, all kept in DbInfo. RefreshView loads the fields from
 * DbInfo while _ChangingProgrammatically is set, and shows the S3 rows only when a designer
 * context is present and its action is not excluded. User edits flow back to DbInfo through the
 * change handlers, which raise the modified event. The bucket list is fetched on the first
 * drop-down using connect info from PrepareFtpInfo; that info is cached in ftpInfo and reused when
 * a bucket is picked, to look up its region.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
	public class RedshiftConnectionControl : BaseConnectionControl
	{
		/// <summary>
		/// Connect info built by the last bucket drop-down and reused by the bucket selection
		/// handler. RefreshView clears it. Key and secret edits leave it alone, but they force the
		/// next drop-down to build it again.
		/// </summary>
		private FtpConnectInfo ftpInfo = null;
		/// <summary>
		/// True once a bucket listing has fully succeeded, so later drop-downs skip the network
		/// call. Key or secret edits and RefreshView set it back to false.
		/// </summary>
		private bool _BucketsPopulated;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelSchema;
		private System.Windows.Forms.TextBox textBoxSchema;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.TextBox textBoxAmazonS3Key;
		private System.Windows.Forms.Label labelS3Key;
		private System.Windows.Forms.Label labelS3Secret;
		private System.Windows.Forms.TextBox textBoxAmazonS3Secret;
		private System.Windows.Forms.Label labelBucket;
		private System.Windows.Forms.ComboBox s3BucketComboBox;
		/// <summary>
		/// Its Checked state mirrors DbInfo.UseS3ForStaging and enables or disables the S3 inputs
		/// and test button.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxSupportsS3;
		private System.Windows.Forms.Button buttonTestS3;

        public RedshiftConnectionControl()
		{
			this.ProviderType = DataProviderType.Redshift;
			InitializeComponent();

			_BucketsPopulated = false;
		}

        /// <summary>
        /// The schema box's Enabled flag doubles as this switch. When it is false, RefreshView
        /// leaves the box's text untouched.
        /// </summary>
        public override bool ShowSchema
        {
            get => textBoxSchema.Enabled;
            set => textBoxSchema.Enabled = value;
        }
		#region Methods

		protected override void RefreshView()
		{
			base.RefreshView();
			// A new DbInfo may hold other credentials, so the bucket list and connect info are
			// built again.
			_BucketsPopulated = false;
			ftpInfo = null;
			
			// Suppresses the schema, key, secret and bucket handlers while fields are filled from
			// DbInfo. Without it, loading would write the values back and raise modified events.
			_ChangingProgrammatically = true;

			if (ShowSchema) { textBoxSchema.Text = DbInfo.Schema; }

            //s3
			if (DesignerContext == null)
            {
                 HideS3Details();

            }
            else if (DesignerContext.Action?.TemplateType !=FlowActionTemplateType.DataCleanse &&
                ((ActionProperties)DesignerContext.Action)?.ActionTemplateName !=
                ("SQLStatementDestination") && ((ActionProperties)DesignerContext.Action)?.ActionTemplateName !=
                ("DBLookup"))
            {
                ShowS3Details();
                // Fields are filled before updateCheckBox sets the enabled states, and both run
                // while the handlers are suppressed.
                UpdateS3Stuff();
                updateCheckBox();
            }
            else
            {
                HideS3Details();
            }
            

            _ChangingProgrammatically = false;
        }

        void HideS3Details()
        {
            labelS3Secret.Visible = false;
            labelS3Key.Visible = false;
            labelBucket.Visible = false;
            textBoxAmazonS3Secret.Visible = false;
            textBoxAmazonS3Key.Visible = false;
            s3BucketComboBox.Visible = false;
            checkBoxSupportsS3.Visible = false;
            buttonTestS3.Visible = false;
        }
        
        void ShowS3Details()
        {
	        labelS3Secret.Visible = true;
	        labelS3Key.Visible = true;
	        labelBucket.Visible = true;
	        textBoxAmazonS3Secret.Visible = true;
	        textBoxAmazonS3Key.Visible = true;
	        s3BucketComboBox.Visible = true;
	        checkBoxSupportsS3.Visible = true;
	        buttonTestS3.Visible = true;
        }

        /// <summary>
        /// Only the saved bucket is put in the list, so the combo can show it without a network
        /// call. The full list comes on the first drop-down.
        /// </summary>
        void UpdateS3Stuff()
        {
             textBoxAmazonS3Key.Text = DbInfo.S3ConsumerKey;
             textBoxAmazonS3Secret.Text = DbInfo.S3ConsumerSecret;
             s3BucketComboBox.Items.Clear();
             if (!string.IsNullOrEmpty(DbInfo.S3Bucket))
             {
                 s3BucketComboBox.Items.Add(DbInfo.S3Bucket);
                 // SelectedIndexChanged checks _ChangingProgrammatically, so this selection
                 // does not run the region lookup.
                 s3BucketComboBox.SelectedIndex = 0;
             }
        }

		protected override void LocalizeStrings()
		{
            base.LocalizeStrings();
            labelSchema.Text = Localizable.Controls.SqlServerConnectionControl_labelSchema_Text;
            buttonTestS3.Text = Localizable.Controls.buttonTestS3;
            labelS3Key.Text = Localizable.Controls.labelS3Key;
			labelS3Secret.Text = Localizable.Controls.labelS3Secret;
			labelBucket.Text = Localizable.Controls.labelBucket;
			buttonTestConnection.Text = Localizable.Controls.BaseConnectionControl_buttonTestConnection_Text;
			checkBoxSupportsS3.Text = Localizable.Controls.checkBoxSupportsS3;
		}

		/// <summary>
		/// Stores the trimmed text. For example, " public " is saved as "public" while the box
		/// keeps its spaces.
		/// </summary>
		protected void textBoxSchema_TextChanged(object sender, EventArgs e)
		{
			if (_ChangingProgrammatically) { return; }

			DbInfo.Schema = textBoxSchema.Text.Trim();

			RaiseDatabaseInfoModifiedEvent(true);
		}

		protected void textBoxS3Key_TextChanged(object sender, EventArgs e)
		{
			if (_ChangingProgrammatically) { return; }

			DbInfo.S3ConsumerKey = textBoxAmazonS3Key.Text.Trim();
			// New credentials may see other buckets, so the next drop-down must list them again.
			_BucketsPopulated = false;
			RaiseDatabaseInfoModifiedEvent(true);
		}

		protected void textBoxS3Secret_TextChanged(object sender, EventArgs e)
		{
			if (_ChangingProgrammatically) { return; }

			DbInfo.S3ConsumerSecret = textBoxAmazonS3Secret.Text.Trim();
			_BucketsPopulated = false;
			RaiseDatabaseInfoModifiedEvent(true);
		}

		private void s3BucketComboBox_DropDown(object sender, EventArgs e)
		{
			if (_BucketsPopulated) { return; }

			// When staging is off, PrepareFtpInfo returns null. When key or secret text is empty,
			// it throws, and the error is shown before the cursor is changed.
			var fileProvider = new FSFileProviderAmazonS3();
			try
			{
				ftpInfo = PrepareFtpInfo();
			}
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
                return;
            }

           this.Cursor = Cursors.WaitCursor;

            // Clearing drops the current selection. DbInfo.S3Bucket keeps its value until the user
            // picks a bucket.
            s3BucketComboBox.Items.Clear();

			try
			{
				using (var connection = (FSConnectionAmazonS3)fileProvider.CreateConnection(ftpInfo))
				{				
				var buckets = connection.GetBucketList();

					s3BucketComboBox.Items.Clear();
					foreach (var bucket in buckets)
					{
						s3BucketComboBox.Items.Add(bucket.Name);
					}
				}
			}
			catch (Exception ex)
			{
				// Left false so that the next drop-down tries the listing again.
				_BucketsPopulated = false;
				InfoBox.ShowError(ex);
				return;
			}
			finally
			{
				// Restores the cursor whether the listing succeeded or failed.
				this.Cursor = Cursors.Default;
			}

			_BucketsPopulated = true;
		}

		/// <summary>
		/// Checks the key and secret text boxes for emptiness, then fills the credentials from
		/// DbInfo, which the text handlers keep as trimmed copies. The same key and secret are set
		/// as both user name and password and as OAuth consumer key and secret.
		/// </summary>
		private FtpConnectInfo PrepareFtpInfo()
		{
			FtpConnectInfo ftpInfo = new FtpConnectInfo();
			ftpInfo.ProviderType = FSProviderType.AmazonS3;
			if (checkBoxSupportsS3.Checked)
			{
				if (string.IsNullOrEmpty(textBoxAmazonS3Key.Text) || string.IsNullOrEmpty(textBoxAmazonS3Secret.Text))
				{
					throw new Exception(Localizable.Messages.ProvideS3KeyAndSecret.Text);
				}

                ftpInfo = new FtpConnectInfo
                {
                    UserName = { Value = DbInfo.S3ConsumerKey },
                    Password = { Value = DbInfo.S3ConsumerSecret },
                    Authentication = { AuthenticationMethod = AuthenticationMethod.OAuth },
                    ProviderType = FSProviderType.AmazonS3
                };
				var keys = ftpInfo.Authentication;
				keys.ConsumerKey.Value = DbInfo.S3ConsumerKey;
				keys.ConsumerSecret.Value = DbInfo.S3ConsumerSecret;

				return ftpInfo;
			}

		    // Returned when S3 staging is unchecked.
		    return null;
		}

		/// <summary>
		/// The bucket is saved before the region lookup, so if the lookup fails, S3Bucket keeps the
		/// new name and S3Region keeps its old value. A cleared selection is ignored; a failure is
		/// shown.
		/// </summary>
		private void s3BucketComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ChangingProgrammatically || s3BucketComboBox.SelectedItem == null) { return; }

			try
			{
				DbInfo.S3Bucket = s3BucketComboBox.SelectedItem.ToString();
				// With no cached info and staging off, the bucket name is saved, but no region
				// lookup runs and no modified event is raised.
				if (ftpInfo == null)
				{
					if (checkBoxSupportsS3.Checked)
					{
						ftpInfo = PrepareFtpInfo();
					}
					else
					{
						return;
					}
				}

				var fileProvider = new FSFileProviderAmazonS3();

				using (var connection = (FSConnectionAmazonS3)fileProvider.CreateConnection(ftpInfo))
				{
					DbInfo.S3Region = connection.GetBucketRegion(DbInfo.S3Bucket);
				}

				RaiseDatabaseInfoModifiedEvent(true);
			}
			catch (Exception ex)
			{
				// Raised even on failure, because S3Bucket already holds the new name.
				RaiseDatabaseInfoModifiedEvent(true);
				InfoBox.ShowError(ex);
			}
		}

		/// <summary>
		/// The success message appears only if the test throws nothing. Any exception is shown
		/// instead.
		/// </summary>
		private void buttonTestS3_Click(object sender, EventArgs e)
		{
			try
			{
				PerformS3ConnectionTest();
				InfoBox.Show(Localizable.Messages.ConnectionSuccessful.Text);
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}

		/// <summary>
		/// Reads the key and secret from DbInfo rather than the text boxes. It builds its own local
		/// connect info, so the cached ftpInfo field is unchanged and no bucket is needed.
		/// </summary>
		private void PerformS3ConnectionTest()
		{
			FtpConnectInfo ftpInfo = null;
			if (string.IsNullOrEmpty(DbInfo.S3ConsumerKey))
			{
				throw new Exception(Localizable.Messages.PleaseProvideS3Key.Text);
			}

			if (string.IsNullOrEmpty(DbInfo.S3ConsumerSecret))
			{
				throw new Exception(Localizable.Messages.PleaseProvideS3Secret.Text);
			}

			ftpInfo = new FtpConnectInfo
			{
				UserName = { Value = DbInfo.S3ConsumerKey },
				Password = { Value = DbInfo.S3ConsumerSecret },
				Authentication = { AuthenticationMethod = AuthenticationMethod.OAuth },
				ProviderType = FSProviderType.AmazonS3
			};
			var keys = ftpInfo.Authentication;
			keys.ConsumerKey.Value = DbInfo.S3ConsumerKey;
			keys.ConsumerSecret.Value = DbInfo.S3ConsumerSecret;

			FSFileProviderAmazonS3 fileProvider = new FSFileProviderAmazonS3();
			using (var connection = (FSConnectionAmazonS3)fileProvider.CreateConnection(ftpInfo, false))
			{
				connection.TestConnection();
			}
		}

		/// <summary>
		/// The test button is set from the old Checked value first. If loading
		/// DbInfo.UseS3ForStaging changes the box, its CheckedChanged handler sets the button
		/// again, so all states end up matching.
		/// </summary>
		private void updateCheckBox()
		{
			buttonTestS3.Enabled = checkBoxSupportsS3.Checked;
			checkBoxSupportsS3.Checked = DbInfo.UseS3ForStaging;
			textBoxAmazonS3Key.Enabled = checkBoxSupportsS3.Checked;
			textBoxAmazonS3Secret.Enabled = checkBoxSupportsS3.Checked;
			s3BucketComboBox.Enabled = checkBoxSupportsS3.Checked;
		}

		/// <summary>
		/// Has no _ChangingProgrammatically guard and raises no modified event. During RefreshView
		/// it writes back the same value just read from DbInfo.
		/// </summary>
		private void checkBoxSupportsS3_CheckedChanged(object sender, EventArgs e)
		{
			buttonTestS3.Enabled = checkBoxSupportsS3.Checked;
			textBoxAmazonS3Key.Enabled = checkBoxSupportsS3.Checked;
			textBoxAmazonS3Secret.Enabled = checkBoxSupportsS3.Checked;
			s3BucketComboBox.Enabled = checkBoxSupportsS3.Checked;
			DbInfo.UseS3ForStaging = checkBoxSupportsS3.Checked;
		}
#endregion

		/// <summary>
		/// components holds designer parts such as contextMenuStrip1.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. Each SetChildIndex(x, 0) brings x to the front, so the last one called,
		/// the S3 checkbox, ends frontmost. The group box is enlarged to 448x500 to fit the S3 rows
		/// at y 260 to 381, and the change, drop-down and click handlers are attached here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.labelSchema = new System.Windows.Forms.Label();
			this.textBoxSchema = new System.Windows.Forms.TextBox();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.textBoxAmazonS3Key = new System.Windows.Forms.TextBox();
			this.labelS3Key = new System.Windows.Forms.Label();
			this.labelS3Secret = new System.Windows.Forms.Label();
			this.textBoxAmazonS3Secret = new System.Windows.Forms.TextBox();
			this.labelBucket = new System.Windows.Forms.Label();
			this.s3BucketComboBox = new System.Windows.Forms.ComboBox();
			this.buttonTestS3 = new System.Windows.Forms.Button();
			this.checkBoxSupportsS3 = new System.Windows.Forms.CheckBox();
			this.groupBoxServer.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxServer
			// 
			this.groupBoxServer.Controls.Add(this.labelSchema);
			this.groupBoxServer.Controls.Add(this.textBoxSchema);
			this.groupBoxServer.Controls.Add(this.checkBoxSupportsS3);
			this.groupBoxServer.Controls.Add(this.textBoxAmazonS3Key);
			this.groupBoxServer.Controls.Add(this.labelS3Key);
			this.groupBoxServer.Controls.Add(this.labelS3Secret);
			this.groupBoxServer.Controls.Add(this.textBoxAmazonS3Secret);
			this.groupBoxServer.Controls.Add(this.labelBucket);
			this.groupBoxServer.Controls.Add(this.s3BucketComboBox);
			this.groupBoxServer.Controls.Add(this.buttonTestS3);
			this.groupBoxServer.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.groupBoxServer.MinimumSize = new System.Drawing.Size(447, 439);
			this.groupBoxServer.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.groupBoxServer.Size = new System.Drawing.Size(448, 500);
			this.groupBoxServer.Controls.SetChildIndex(this.buttonTestS3, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.s3BucketComboBox, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.labelBucket, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.textBoxAmazonS3Secret, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.labelS3Secret, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.labelS3Key, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.textBoxAmazonS3Key, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.textBoxServer, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.textBoxUser, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.textBoxPwd, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.labeDatanase, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.comboBoxDatabase, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.label1, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.textBoxDatabase, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.labelPort, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.textBoxPort, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.buttonTestConnection, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.buttonTestServerConnection, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.checkBoxSupportsS3, 0);
			// 
			// comboBoxDatabase
			// 
			this.comboBoxDatabase.Margin = new System.Windows.Forms.Padding(2);
			// 
			// textBoxPwd
			// 
			this.textBoxPwd.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			// 
			// textBoxUser
			// 
			this.textBoxUser.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			// 
			// textBoxServer
			// 
			this.textBoxServer.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			// 
			// textBoxDatabase
			// 
			this.textBoxDatabase.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			// 
			// textBoxPort
			// 
			this.textBoxPort.Location = new System.Drawing.Point(147, 198);
			this.textBoxPort.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			// 
			// labelPort
			// 
			this.labelPort.Location = new System.Drawing.Point(13, 201);
			// 
			// buttonTestConnection
			// 
			this.buttonTestConnection.Location = new System.Drawing.Point(302, 226);
			this.buttonTestConnection.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.buttonTestConnection.Size = new System.Drawing.Size(140, 23);
			// 
			// buttonTestServerConnection
			// 
			this.buttonTestServerConnection.Location = new System.Drawing.Point(152, 226);
			this.buttonTestServerConnection.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			// 
			// labelSchema
			// 
			this.labelSchema.AutoSize = true;
			this.labelSchema.BackColor = System.Drawing.SystemColors.Window;
			this.labelSchema.Location = new System.Drawing.Point(13, 171);
			this.labelSchema.Name = "labelSchema";
			this.labelSchema.Size = new System.Drawing.Size(49, 13);
			this.labelSchema.TabIndex = 16;
			this.labelSchema.Text = "Schema:";
			// 
			// textBoxSchema
			// 
			this.textBoxSchema.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxSchema.Location = new System.Drawing.Point(146, 168);
			this.textBoxSchema.Name = "textBoxSchema";
			this.textBoxSchema.Size = new System.Drawing.Size(293, 20);
			this.textBoxSchema.TabIndex = 17;
			this.textBoxSchema.TextChanged += new System.EventHandler(this.textBoxSchema_TextChanged);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
			// 
			// textBoxAmazonS3Key
			// 
			this.textBoxAmazonS3Key.Location = new System.Drawing.Point(141, 293);
			this.textBoxAmazonS3Key.Name = "textBoxAmazonS3Key";
			this.textBoxAmazonS3Key.Size = new System.Drawing.Size(293, 20);
			this.textBoxAmazonS3Key.TabIndex = 31;
			this.textBoxAmazonS3Key.TextChanged += new System.EventHandler(this.textBoxS3Key_TextChanged);
			// 
			// labelS3Key
			// 
			this.labelS3Key.AutoSize = true;
			this.labelS3Key.Location = new System.Drawing.Point(13, 295);
			this.labelS3Key.Name = "labelS3Key";
			this.labelS3Key.Size = new System.Drawing.Size(44, 13);
			this.labelS3Key.TabIndex = 32;
			this.labelS3Key.Text = "S3 Key:";
			// 
			// labelS3Secret
			// 
			this.labelS3Secret.AutoSize = true;
			this.labelS3Secret.Location = new System.Drawing.Point(13, 325);
			this.labelS3Secret.Name = "labelS3Secret";
			this.labelS3Secret.Size = new System.Drawing.Size(57, 13);
			this.labelS3Secret.TabIndex = 33;
			this.labelS3Secret.Text = "S3 Secret:";
			// 
			// textBoxAmazonS3Secret
			// 
			this.textBoxAmazonS3Secret.Location = new System.Drawing.Point(141, 322);
			this.textBoxAmazonS3Secret.Name = "textBoxAmazonS3Secret";
			this.textBoxAmazonS3Secret.PasswordChar = '*';
			this.textBoxAmazonS3Secret.Size = new System.Drawing.Size(293, 20);
			this.textBoxAmazonS3Secret.TabIndex = 34;
			this.textBoxAmazonS3Secret.TextChanged += new System.EventHandler(this.textBoxS3Secret_TextChanged);
			// 
			// labelBucket
			// 
			this.labelBucket.AutoSize = true;
			this.labelBucket.Location = new System.Drawing.Point(13, 355);
			this.labelBucket.Name = "labelBucket";
			this.labelBucket.Size = new System.Drawing.Size(60, 13);
			this.labelBucket.TabIndex = 35;
			this.labelBucket.Text = "S3 Bucket:";
			// 
			// s3BucketComboBox
			// 
			this.s3BucketComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.s3BucketComboBox.FormattingEnabled = true;
			this.s3BucketComboBox.Location = new System.Drawing.Point(141, 351);
			this.s3BucketComboBox.Name = "s3BucketComboBox";
			this.s3BucketComboBox.Size = new System.Drawing.Size(294, 21);
			this.s3BucketComboBox.TabIndex = 36;
			this.s3BucketComboBox.DropDown += new System.EventHandler(this.s3BucketComboBox_DropDown);
			this.s3BucketComboBox.SelectedIndexChanged += new System.EventHandler(this.s3BucketComboBox_SelectedIndexChanged);
			// 
			// buttonTestS3
			// 
			this.buttonTestS3.Location = new System.Drawing.Point(316, 381);
			this.buttonTestS3.Name = "buttonTestS3";
			this.buttonTestS3.Size = new System.Drawing.Size(120, 23);
			this.buttonTestS3.TabIndex = 37;
			this.buttonTestS3.Text = "Test S3 Connection...";
			this.buttonTestS3.UseVisualStyleBackColor = true;
			this.buttonTestS3.Click += new System.EventHandler(this.buttonTestS3_Click);
			// 
			// checkBoxSupportsS3
			// 
			this.checkBoxSupportsS3.AutoSize = true;
			this.checkBoxSupportsS3.Location = new System.Drawing.Point(16, 260);
			this.checkBoxSupportsS3.Name = "checkBoxSupportsS3";
			this.checkBoxSupportsS3.Size = new System.Drawing.Size(190, 17);
			this.checkBoxSupportsS3.TabIndex = 38;
			this.checkBoxSupportsS3.Text = "Use Amazon S3 bucket for staging";
			this.checkBoxSupportsS3.UseVisualStyleBackColor = true;
			this.checkBoxSupportsS3.CheckedChanged += new System.EventHandler(this.checkBoxSupportsS3_CheckedChanged);
			// 
			// RedshiftConnectionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Name = "RedshiftConnectionControl";
			this.Size = new System.Drawing.Size(448, 500);
			this.Controls.SetChildIndex(this.groupBoxServer, 0);
			this.groupBoxServer.ResumeLayout(false);
			this.groupBoxServer.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
