/*
 * Redshift connection control that forwards the shared settings to the inner connection control
 * and adds an optional S3 staging section for key, secret and bucket. RefreshView decides whether
 * that section shows and loads it from DbInfo while _ChangingProgrammatically is set, so the
 * change handlers don't write the values straight back. User edits to key or secret store trimmed
 * values in DbInfo, mark the bucket list stale and raise the modified event. Opening the bucket
 * drop-down queries S3 once per set of credentials and caches the connection details in ftpInfo,
 * which the selection handler reuses to look up the bucket's region.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.Transfer;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Interaction logic for RedshiftConnectionControlWPF.xaml
	/// </summary>
	public partial class RedshiftConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
	{
		/// <summary>
		/// True once the drop-down holds the fetched bucket list; cleared on key, secret or DbInfo
		/// changes so the next opening queries again.
		/// </summary>
		private bool _BucketsPopulated;
		/// <summary>
		/// Set while RefreshView fills the controls, so the change handlers fired by that filling
		/// return early.
		/// </summary>
		private bool _ChangingProgrammatically;
		/// <summary>
		/// Details built by the last drop-down opening, reused by the selection handler; reset to
		/// null when DbInfo is replaced.
		/// </summary>
		private FtpConnectInfo ftpInfo;

		public RedshiftConnectionControlWPF()
		{
			InitializeComponent();
			ProviderType = DataProviderType.Redshift;
			_BucketsPopulated = false;
		}

		protected override void RefreshView()
		{
			base.RefreshView();

			_ChangingProgrammatically = true;
			if (FileContextProvider is null)
			{
				HideS3Details();
			}
			else if (DesignerContext?.Action?.TemplateType != FlowActionTemplateType.DestinationOrigin &&
			         DesignerContext?.Action?.ActionTemplateName != "SQLStatementDestination" &&
			         DesignerContext?.Action?.ActionTemplateName != "DBLookup")
			{
				// Also reached when FileContextProvider is not a DesignerContext: each ?. chain
				// then yields null, which differs from every value compared, so the section shows.
				ShowS3Details();
				UpdateS3Stuff();
				updateCheckBox();
			}
			else
			{
				HideS3Details();
			}

			// Cleared after all fills, so later handler calls come from the user.
			_ChangingProgrammatically = false;
		}

		private void HideS3Details()
		{
			groupBoxStaging.Visibility = Visibility.Collapsed;
		}

		private void ShowS3Details()
		{
			groupBoxStaging.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Only the stored bucket goes into the list, selected at index 0; the full list waits
		/// until the drop-down is opened.
		/// </summary>
		private void UpdateS3Stuff()
		{
			textBoxAmazonS3Key.Text = DbInfo.S3ConsumerKey;
			textBoxAmazonS3Secret.Password = DbInfo.S3ConsumerSecret;
			s3BucketComboBox.Items.Clear();
			if (!string.IsNullOrEmpty(DbInfo.S3Bucket))
			{
				s3BucketComboBox.Items.Add(DbInfo.S3Bucket);
				s3BucketComboBox.SelectedIndex = 0;
			}
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			buttonTestS3.Content = Localization.Localizable.Controls.buttonTestS3;
			labelS3Key.Content = Localization.Localizable.Controls.labelS3Key;
			labelS3Secret.Content = Localization.Localizable.Controls.labelS3Secret;
			labelBucket.Content = Localization.Localizable.Controls.labelBucket;
			checkBoxSupportsS3.Content = Localization.Localizable.Controls.checkBoxSupportsS3;
		}

		protected void textBoxS3Key_TextChanged(object sender, EventArgs e)
		{
			if (_ChangingProgrammatically)
			{
				return;
			}

			// Stored trimmed; the bucket list depends on the credentials, so it is marked for
			// refetching.
			DbInfo.S3ConsumerKey = textBoxAmazonS3Key.Text.Trim();
			_BucketsPopulated = false;
			baseConnectionControl.RaiseDatabaseInfoModifiedEvent(true);
		}

		protected void textBoxS3Secret_PasswordChanged(object sender, EventArgs e)
		{
			if (_ChangingProgrammatically)
			{
				return;
			}

			DbInfo.S3ConsumerSecret = textBoxAmazonS3Secret.Password.Trim();
			_BucketsPopulated = false;
			baseConnectionControl.RaiseDatabaseInfoModifiedEvent(true);
		}

		/// <summary>
		/// Fetches the bucket names on opening, skipped while the list is already populated for the
		/// current credentials.
		/// </summary>
		private void s3BucketComboBox_DropDownOpened(object sender, EventArgs e)
		{
			if (_BucketsPopulated)
			{
				return;
			}

			var s3provider = new FSFileProviderAmazonS3();

			try
			{
				// Throws when staging is ticked but key or secret is empty; the error is shown and
				// the list stays as it was.
				ftpInfo = PrepareFtpInfo();
			}
			catch (Exception exception)
			{
				InfoBoxWPF.ShowError(exception);
				return;
			}

			// The wait cursor is set back in the finally block on both success and failure.
			Cursor = Cursors.Wait;
			// Clearing the list fires SelectionChanged with no selected item, which that handler
			// ignores.
			s3BucketComboBox.Items.Clear();
			try
			{
				using var connectionS3 = (FSConnectionAmazonS3)s3provider.CreateConnection(ftpInfo);
				var s3Buckets = connectionS3.GetBucketList();

				s3BucketComboBox.Items.Clear();

				foreach (var itm in s3Buckets)
				{
					s3BucketComboBox.Items.Add(itm.Name);
				}
			}
			catch (Exception exp)
			{
				// The flag stays false so the next opening retries; the list is left empty after
				// the earlier clear.
				_BucketsPopulated = false;
				InfoBoxWPF.ShowError(exp);
				return;
			}
			finally
			{
				Cursor = Cursors.Arrow;
			}

			_BucketsPopulated = true;
		}

		/// <summary>
		/// Returns S3 details from DbInfo's key and secret when the staging box is ticked, and null
		/// otherwise. The emptiness check reads the text boxes, which the change handlers copy into
		/// DbInfo after trimming.
		/// </summary>
		private FtpConnectInfo PrepareFtpInfo()
		{
			var info = new FtpConnectInfo
			{
				ProviderType = FSProviderType.AmazonS3
			};

			if (checkBoxSupportsS3.IsChecked == true)
			{
				if (string.IsNullOrEmpty(textBoxAmazonS3Key.Text) || string.IsNullOrEmpty(textBoxAmazonS3Secret.Password))
				{
					throw new Exception(Localization.Localizable.Messages.ProvideS3KeyAndSecret.Text);
				}

				info = new FtpConnectInfo
				{
					UserName = { Value = DbInfo.S3ConsumerKey },
					Password = { Value = DbInfo.S3ConsumerSecret },
					Authentication =
					{
						AuthenticationMethod = AuthenticationMethod.AccountName
					},
					ProviderType = FSProviderType.AmazonS3
				};

				// The same key and secret also go into the authentication's consumer fields,
				// alongside user name and password.
				var s3Authentication = info.Authentication;
				s3Authentication.ConsumerKey.Value = DbInfo.S3ConsumerKey;
				s3Authentication.ConsumerSecret.Value = DbInfo.S3ConsumerSecret;

				return info;
			}

			return null;
		}

		/// <summary>
		/// Stores the chosen bucket and its region; a cleared selection is ignored, and an error is
		/// shown while the choice stays.
		/// </summary>
		private void s3BucketComboBox_SelectionChanged(object sender, EventArgs e)
		{
			if (_ChangingProgrammatically || s3BucketComboBox.SelectedItem is null)
			{
				return;
			}

			try
			{
				DbInfo.S3Bucket = s3BucketComboBox.SelectedItem.ToString();

				// When the drop-down hasn't been opened since DbInfo was set, no details are
				// cached; they are built here if staging is on, otherwise the bucket is kept
				// without a region.
				if (ftpInfo is null)
				{
					if (checkBoxSupportsS3.IsChecked == true)
					{
						ftpInfo = PrepareFtpInfo();
					}
					else
					{
						return;
					}
				}
				var server = new FSFileProviderAmazonS3();
				using (var connectionS3 = (FSConnectionAmazonS3)server.CreateConnection(ftpInfo))
				{
					DbInfo.S3Region = connectionS3.GetBucketRegion(DbInfo.S3Bucket);
				}

				baseConnectionControl.RaiseDatabaseInfoModifiedEvent(true);
			}
			catch (Exception exp)
			{
				// S3Bucket is written first, so the change is still reported when building details
				// or the region lookup fails.
				baseConnectionControl.RaiseDatabaseInfoModifiedEvent(true);
				InfoBoxWPF.ShowError(exp);
			}
		}

		private void buttonTestS3_Click(object sender, EventArgs e)
		{
			try
			{
				PerformS3ConnectionTest();
				InfoBoxWPF.Show(Localization.Localizable.Messages.ConnectionSuccessful.Text);
			}
			catch (Exception exp)
			{
				InfoBoxWPF.ShowError(exp);
			}
		}

		/// <summary>
		/// Checks DbInfo's key, then its secret, and builds the same details as PrepareFtpInfo
		/// without looking at the checkbox; any failure reaches the click handler, which shows it.
		/// </summary>
		private void PerformS3ConnectionTest()
		{
			if (string.IsNullOrEmpty(DbInfo.S3ConsumerKey))
			{
				throw new Exception(Localization.Localizable.Messages.PleaseProvideS3Key.Text);
			}

			if (string.IsNullOrEmpty(DbInfo.S3ConsumerSecret))
			{
				throw new Exception(Localization.Localizable.Messages.PleaseProvideS3Secret.Text);
			}

			var connectInfo = new FtpConnectInfo
			{
				UserName = { Value = DbInfo.S3ConsumerKey },
				Password = { Value = DbInfo.S3ConsumerSecret },
				Authentication =
				{
					AuthenticationMethod = AuthenticationMethod.AccountName
				},
				ProviderType = FSProviderType.AmazonS3
			};

			var s3Authentication = connectInfo.Authentication;
			s3Authentication.ConsumerKey.Value = DbInfo.S3ConsumerKey;
			s3Authentication.ConsumerSecret.Value = DbInfo.S3ConsumerSecret;

			var provider = new FSFileProviderAmazonS3();
			using var connection = (FSConnectionAmazonS3)provider.CreateConnection(connectInfo, false);
			connection.TestConnection();
		}

		private void updateCheckBox()
		{
			// The box gets its stored value first, so every control follows the new state.
			checkBoxSupportsS3.IsChecked = DbInfo.UseS3ForStaging;
			buttonTestS3.IsEnabled = checkBoxSupportsS3.IsChecked == true;
			textBoxAmazonS3Key.IsEnabled = checkBoxSupportsS3.IsChecked == true;
			textBoxAmazonS3Secret.IsEnabled = checkBoxSupportsS3.IsChecked == true;
			s3BucketComboBox.IsEnabled = checkBoxSupportsS3.IsChecked == true;
		}

		/// <summary>
		/// Reverse of updateCheckBox: the user's tick enables the S3 controls and is written into
		/// DbInfo.UseS3ForStaging.
		/// </summary>
		private void checkBoxSupportsS3_Click(object sender, EventArgs e)
		{
			buttonTestS3.IsEnabled = checkBoxSupportsS3.IsChecked == true;
			textBoxAmazonS3Key.IsEnabled = checkBoxSupportsS3.IsChecked == true;
			textBoxAmazonS3Secret.IsEnabled = checkBoxSupportsS3.IsChecked == true;
			s3BucketComboBox.IsEnabled = checkBoxSupportsS3.IsChecked == true;
			DbInfo.UseS3ForStaging = checkBoxSupportsS3.IsChecked == true;
		}
		#region IConnectionDbControl Members
		public bool ShowSchema
		{
			get { return baseConnectionControl.ShowSchema; }
			set { baseConnectionControl.ShowSchema = value; }
		}

		public DatabaseInfo DbInfo
		{
			get { return baseConnectionControl.DbInfo; }
			set 
			{
				baseConnectionControl.DbInfo = value;
				// A new DatabaseInfo makes the fetched bucket list and cached details stale;
				// RefreshView then reloads the fields from it.
				_BucketsPopulated = false;
				ftpInfo = null;
				this.RefreshView();
			}
		}

		public IProvidesFileContext FileContextProvider
		{
			get { return baseConnectionControl.FileContextProvider; }
			set { baseConnectionControl.FileContextProvider = value; }
		}

		/// <summary>
		/// Null when FileContextProvider is null or is not a DesignerContext, which RefreshView
		/// relies on through ?. chains.
		/// </summary>
		public DesignerContext DesignerContext => FileContextProvider as DesignerContext;

		public DataProviderType ProviderType
		{
			get { return baseConnectionControl.ProviderType; }
			set { baseConnectionControl.ProviderType = value; }
		}

		public bool ShowAdditionalInfo
		{
			get { return baseConnectionControl.ShowAdditionalInfo; }
			set 
			{
				baseConnectionControl.ShowAdditionalInfo = value;
			}
		}

		public bool AskForDatabaseName
		{
			get { return baseConnectionControl.AskForDatabaseName; }
			set { baseConnectionControl.AskForDatabaseName = value; }
		}

		/// <summary>
		/// Subscriptions go onto the inner control's event, so unsubscribing needs the same
		/// delegate.
		/// </summary>
		public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected
		{
			add { baseConnectionControl.DatabaseSelected += value; }
			remove { baseConnectionControl.DatabaseSelected -= value; }
		}

		public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified
		{
			add { baseConnectionControl.DatabaseModified += value; }
			remove { baseConnectionControl.DatabaseModified -= value; }
		}

		#endregion
	}
}
