/*
 * A Windows Forms dialog control that lets the user choose a database connection and a set of
 * tables, then reverse-engineers those tables into a data model. Setting WorkingObject keeps the
 * given model as the original, builds a separate working copy, excludes the model's existing
 * tables from selection and then routes its connection through the DbInfo setter. The connect
 * button opens a connection dialog whose result replaces DbInfo and reloads the table list. OK
 * closes the parent form and then runs ModelReverseEngineer on the given model, not the copy;
 * Cancel reassigns the original before closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;

using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Persistence;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.DataModelUI
{
	public class ReverseEnggControl : OKCancelDialogControl
	{
		#region Protected Members
		/// <summary>
		/// The same instance stored in _OriginalObject; PostProcessOK writes its reverse-engineered
		/// tables here.
		/// </summary>
		protected IDbDataModel _DataModel;
		#endregion

		#region Private Members
		private DatabaseInfo _DbInfo;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private VerifiableBase _OriginalObject = null;
		/// <summary>
		/// An independent copy of the model; only the DbInfo setter writes to it.
		/// </summary>
		private VerifiableBase _WorkingObject = null;
		#endregion

		#region Controls
		private Selmerel.WindowsControls.TableSelection ctrlTableSelect;
		private System.Windows.Forms.GroupBox groupBoxDBConnection;
		private Selmerel.WindowsControls.BitmapButton bitmapButtonDBCOnnect;
		private System.Windows.Forms.Label labelDetails;
		private System.Windows.Forms.RichTextBox richTextBoxDetail;
		#endregion

		public ReverseEnggControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Public Properties
		/// <summary>
		/// The dbInfo property
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DatabaseInfo DbInfo
		{
			set 
			{
				// design time.
				if(DesignMode)					
				{
					return;
				}

				if(value == null)
					return;
				// The cast throws if the working copy is null or is not a DbDataModel, so
				// WorkingObject must have been set at least once before any non-null assignment
				// here outside design mode.
				_DbInfo = value;
				((DbDataModel)(_WorkingObject)).DbInfo = value;

				richTextBoxDetail.Text = value.GetDetail(true);

				ctrlTableSelect.ShowViews = true;
				ctrlTableSelect.DbInfo = DbInfo;
			}
			get{ return _DbInfo; }			
		}

		public bool SelectAllByDefault { get; set; }

		public BitmapButton buttonOK
		{
			get{ return this.bitmapButtonOK; }
		}

		public BitmapButton buttonCancel
		{
			get{ return this.bitmapButtonCancel; }
		}

		/// <summary>
		/// The Object which initially needs to be edited.
		/// Contents of this object cannot be changed. This property is read-only.
		/// </summary>
		[Browsable(false)]
		public VerifiableBase OriginalObject
		{
			get{ return _OriginalObject; }
		}

		/// <summary>
		/// The object used as a working directory 
		/// used to create a copy 
		/// not yet committed to the one set by Original Object.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IDbDataModel WorkingObject
		{
			set
			{
				if(value == null)
					return;

				_OriginalObject = (VerifiableBase)value;

				if (value is ICloneable)
				{
					// Either branch must yield an object deriving from VerifiableBase, or the cast
					// throws.
					_WorkingObject = (VerifiableBase)((ICloneable)value).Clone();
				}
				else // or clone using xml stuff
				{
					// Fallback copy: the model is serialized to an XML string and read back as its
					// own runtime type, giving a separate instance even without ICloneable.
					string s = XmlConverter.ClassObjectToXml(value, null, null);
					_WorkingObject = (VerifiableBase)XmlConverter.XmlToClassObject(s, value.GetType());
				}

				_DataModel = value;

                // Cleared first so that reassigning a model, as Cancel does, does not add its
                // tables twice; a model with 3 meta objects leaves exactly 3 exclusions.
                ctrlTableSelect.ExcludedTables.Clear();
				if(value != null)
				{
					foreach(IDbMetaObject iDbm in _DataModel.MetaObjects)
					{
						ctrlTableSelect.ExcludedTables.Add(new TableInfo(iDbm.TableName,iDbm.TableSchema));
					}

					// This must run after the working copy exists, because the DbInfo setter casts
					// the working copy to DbDataModel and stores the connection on it.
					this.DbInfo = value.DbInfo;
				}
			}

			get
			{
				return _DataModel;
			}
		}
		#endregion

		public void PostProcessOK()
		{
			// Saved so the finally block restores it even when reverse engineering throws.
			Cursor originalCursor = this.Cursor;

			try
			{
				this.Cursor = Cursors.WaitCursor;
				// Pumps pending messages so the wait cursor is shown before the long-running work
				// starts.
				Application.DoEvents();

				((DbDataModel)_DataModel).DbInfo = this.DbInfo;
				var reverser = new ModelReverseEngineer(this.DbInfo);
				reverser.ReverseEngineer((DbDataModel)_DataModel, this.ctrlTableSelect.SelectedTables);
			}
			catch(DbModelException DbEx)
			{
				InfoBox.ShowError(DbEx);
			}
			finally
			{
				this.Cursor = originalCursor;
			}
		}

		#region Private Methods
		private DataProviderType DataProviderTypeConverter(object input)
		{
			// Plain unboxing cast, so it throws unless the input is a boxed DataProviderType.
			return (DataProviderType)input;
		}
		#endregion

		#region Button Event Handler
		private void bitmapButtonDBCOnnect_Click(object sender, System.EventArgs e)
		{
            FormConnectionCollWPF connForm = new FormConnectionCollWPF();
			connForm.DataProviderTypeFilter = Common.GetFilterForSupportedProviders();
			connForm.AskForDatabaseName = true;
			connForm.LoadDataSourcesFromRepository();

			// Seeds the dialog: a blank DataSource is rebuilt from the current settings, a named
			// one is looked up by name, and a missing DbInfo starts from an empty DatabaseInfo.
			if(DbInfo != null)
			{
				if(string.IsNullOrEmpty(DbInfo.DataSource))
				{
					connForm.CurrentInstance = new DataSource(this.DbInfo);
				} 
				else 
				{
					try
					{
						connForm.DataSourceName = DbInfo.DataSource;
					}
					catch(CPException )
					{
						// The stored name could not be selected, so it is cleared and the dialog
						// falls back to the raw connection settings.
						DbInfo.DataSource = String.Empty;
						connForm.CurrentInstance = new DataSource(this.DbInfo);
					}
				}
			}
			else
			{
				connForm.CurrentInstance = new DataSource(new DatabaseInfo());
			}

			connForm.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
			connForm.MruTag = DefaultManager.ConnectionMru;

			if(connForm.ShowDialog() == true)
			{
				// Going through the setter also updates the working copy, the detail text and the
				// table selection.
				DbInfo = connForm.CurrentInstance.DatabaseInfo;

				this.ctrlTableSelect.DbInfo = DbInfo;

				// An empty table list only produces a validation message; the chosen connection is
				// kept.
				if(ctrlTableSelect.TablesInListCount == 0)
				{
                    InfoBox.ShowValidation(Localizable.Messages.NoRecordsFound.Text);
				}

				this.richTextBoxDetail.Text = DbInfo.GetDetail(true);
			}
		}
		#endregion
		#region OK Cancel Button Event Handler
		protected override void bitmapButtonOK_Click(object sender, EventArgs e)
		{
			// close the parent form
			if (ParentForm != null)
			{
				// The parent form is told to close before PostProcessOK runs, so the reverse
				// engineering happens after Close has been called.
				ParentForm.DialogResult = DialogResult.OK;
				ParentForm.Close();
			}
            PostProcessOK();
		}

		protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
		{
			// Reassigning the original rebuilds the working copy from it, which discards any
			// connection stored on the copy, and resets the exclusions and DbInfo.
			this.WorkingObject = (IDbDataModel)_OriginalObject;

			// close the parent form
			if (ParentForm != null)
			{
				ParentForm.DialogResult = DialogResult.Cancel;
				ParentForm.Close();
			}
		}	
		#endregion

		#region Override
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			groupBoxDBConnection.Text = Localizable.Controls.ReverseEnggControl_groupBoxDBConnection_Text;
			bitmapButtonDBCOnnect.Text = Localizable.Controls.ReverseEnggControl_bitmapButtonDBCOnnect_Text;
			labelDetails.Text = Localizable.Controls.ReverseEnggControl_labelDetails_Text;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ctrlTableSelect = new Selmerel.WindowsControls.TableSelection();
			this.groupBoxDBConnection = new System.Windows.Forms.GroupBox();
			this.bitmapButtonDBCOnnect = new Selmerel.WindowsControls.BitmapButton();
			this.labelDetails = new System.Windows.Forms.Label();
			this.richTextBoxDetail = new System.Windows.Forms.RichTextBox();
			this.groupBoxDBConnection.SuspendLayout();
			this.SuspendLayout();
			// 
			// bitmapButtonCancel
			// 
			this.bitmapButtonCancel.Location = new System.Drawing.Point(399, 3);
			// 
			// bitmapButtonOK
			// 
			this.bitmapButtonOK.Location = new System.Drawing.Point(318, 3);
			// 
			// ctrlTableSelect
			// 
			this.ctrlTableSelect.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctrlTableSelect.Location = new System.Drawing.Point(0, 51);
			this.ctrlTableSelect.Name = "ctrlTableSelect";
			this.ctrlTableSelect.Size = new System.Drawing.Size(500, 368);
			this.ctrlTableSelect.TabIndex = 3;
			// 
			// groupBoxDBConnection
			// 
			this.groupBoxDBConnection.Controls.Add(this.bitmapButtonDBCOnnect);
			this.groupBoxDBConnection.Controls.Add(this.labelDetails);
			this.groupBoxDBConnection.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxDBConnection.Location = new System.Drawing.Point(0, 0);
			this.groupBoxDBConnection.Name = "groupBoxDBConnection";
			this.groupBoxDBConnection.Size = new System.Drawing.Size(500, 51);
			this.groupBoxDBConnection.TabIndex = 4;
			this.groupBoxDBConnection.TabStop = false;
			this.groupBoxDBConnection.Text = "Database Connection";
			// 
			// bitmapButtonDBCOnnect
			// 
			this.bitmapButtonDBCOnnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bitmapButtonDBCOnnect.DisabledImage = null;
			this.bitmapButtonDBCOnnect.Image = null;
			this.bitmapButtonDBCOnnect.Location = new System.Drawing.Point(470, 12);
			this.bitmapButtonDBCOnnect.Name = "bitmapButtonDBCOnnect";
			this.bitmapButtonDBCOnnect.Size = new System.Drawing.Size(26, 23);
			this.bitmapButtonDBCOnnect.TabIndex = 3;
			this.bitmapButtonDBCOnnect.Text = "...";
			this.bitmapButtonDBCOnnect.UseVisualStyleBackColor = true;
			this.bitmapButtonDBCOnnect.Click += new System.EventHandler(this.bitmapButtonDBCOnnect_Click);
			// 
			// labelDetails
			// 
			this.labelDetails.AutoSize = true;
			this.labelDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelDetails.Location = new System.Drawing.Point(5, 16);
			this.labelDetails.Name = "labelDetails";
			this.labelDetails.Size = new System.Drawing.Size(50, 13);
			this.labelDetails.TabIndex = 4;
			this.labelDetails.Text = "Details:";
			// 
			// richTextBoxDetail
			// 
			this.richTextBoxDetail.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.richTextBoxDetail.Location = new System.Drawing.Point(57, 16);
			this.richTextBoxDetail.Name = "richTextBoxDetail";
			this.richTextBoxDetail.ReadOnly = true;
			this.richTextBoxDetail.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.richTextBoxDetail.Size = new System.Drawing.Size(407, 29);
			this.richTextBoxDetail.TabIndex = 1;
			this.richTextBoxDetail.TabStop = false;
			this.richTextBoxDetail.Text = "";
			// 
			// ReverseEnggControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.richTextBoxDetail);
			this.Controls.Add(this.ctrlTableSelect);
			this.Controls.Add(this.groupBoxDBConnection);
			this.Name = "ReverseEnggControl";
			this.Size = new System.Drawing.Size(500, 448);
			this.Controls.SetChildIndex(this.groupBoxDBConnection, 0);
			this.Controls.SetChildIndex(this.ctrlTableSelect, 0);
			this.Controls.SetChildIndex(this.richTextBoxDetail, 0);
			this.groupBoxDBConnection.ResumeLayout(false);
			this.groupBoxDBConnection.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
