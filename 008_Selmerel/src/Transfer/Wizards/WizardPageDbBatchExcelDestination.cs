/*
 * Lets the user choose a destination directory for the batch and whether all transfers append into
 * one Excel file, storing both on the batch. Assigning Batch records a hash of the batch, fills in
 * a remembered default directory when none is set, and loads the controls with _Refreshing on, so
 * their change events do not write back. Control edits update the batch, and a directory change is
 * also saved as the default for later batches. When moving Next or Back, a hash that differs from
 * the recorded one triggers ApplyOptionsToTransfers. Next also requires a non-blank directory.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(Title = "Options for Writing into the Excel File(s)",
		Tooltip = "Options for Writing into the Excel File(s)", ImageName = "ExcelOptions16")]
	public class WizardPageDbBatchExcelDestination : WizardPageBase, IWizardPageDbBatch, IEditorPage
	{
		/// <summary>
		/// The key under which the chosen directory is saved to and read from DefaultManager.
		/// </summary>
		private const string dbBatchDestinationPath = "DbBatchDestinationPath";

		private IContainer components;
		private FileTextBoxAndButton fileTextBoxAndButton;
		private CheckBox checkBoxAppend;
		private Panel panel1;

		public WizardPageDbBatchExcelDestination()
		{
			InitializeComponent();
			fileTextBoxAndButton.FilePathChanged += fileTextBoxAndButton_FilePathChanged;			
		}

		public override bool CanMoveNext
		{
			get
			{
				// The options are pushed to the individual transfers only when the batch hash
				// differs from the one taken in OnSettingChanged.
				if (!_StartHashCode.AreEqualHash(Batch.ComputeHash()))
				{
					Batch.ApplyOptionsToTransfers();
				}

				// The null check runs first, so UncPath is never read on a missing directory. Trim
				// makes a whitespace-only path count as empty.
				if (Batch.DestinationDirectory == null || string.IsNullOrEmpty(Batch.DestinationDirectory.UncPath.Trim()))
				{
					return false;
				}

				return true;
			}
		}
		/// <summary>
		/// Applies changed options the same way as CanMoveNext, but never blocks.
		/// </summary>
		public override bool CanMoveBack
		{
			get
			{
				if (!_StartHashCode.AreEqualHash(Batch.ComputeHash()))
				{
					Batch.ApplyOptionsToTransfers();
				}

				// A missing directory blocks only Next; the user can always go back.
				return true;
			}
		}

		private TransferBatchTableCopy _Batch;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TransferBatchTableCopy Batch
		{
			get { return _Batch; }
			set
			{
				_Batch = value;
				OnSettingChanged();
			}
		}

		private bool _Refreshing;

		private void fileTextBoxAndButton_FilePathChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			Batch.DestinationDirectory = fileTextBoxAndButton.FilePath;
			// Remembers the directory, so a later batch without one gets it in OnSettingChanged.
			DefaultManager.DepositeDefaultFilePath(dbBatchDestinationPath, Batch.DestinationDirectory);
		}

		protected override void OnSettingChanged()
		{
			// A null batch leaves the controls unchanged.
			if (_Batch == null)
			{
				return;
			}

			// The hash is taken before any default directory is filled in below.
			_StartHashCode = Batch.ComputeHash();

			_Refreshing = true;

			if (Batch.DestinationDirectory == null ||
				string.IsNullOrEmpty(Batch.DestinationDirectory.UncPath))
			{
				FilePath dbBatchPath = DefaultManager.RetrieveDefaultFilePath(dbBatchDestinationPath);

				// When no default is stored, the directory stays empty and CanMoveNext returns
				// false.
				if (dbBatchPath != null)
				{
					Batch.DestinationDirectory = dbBatchPath;
				}
			}

			fileTextBoxAndButton.FilePath = Batch.DestinationDirectory;

			fileTextBoxAndButton.FilePath = Batch.DestinationDirectory;
			checkBoxAppend.Checked = Batch.AppendToTheSameFile;

			_Refreshing = false;
		}

		private void checkBoxAppend_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			Batch.AppendToTheSameFile = checkBoxAppend.Checked;
		}

		/// <summary>
		/// Replaces the designer's English texts with the localized strings.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			fileTextBoxAndButton.FilePathLabelText =
				Localizable.Controls.WizardPageDbBatchExcelDestination_fileTextBoxAndButton_FilePathLabelText;
			checkBoxAppend.Text = Localizable.Controls.WizardPageDbBatchExcelDestination_checkBoxAppend_Text;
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
			fileTextBoxAndButton = new FileTextBoxAndButton();
			checkBoxAppend = new CheckBox();
			panel1 = new Panel();
			SuspendLayout();
			// 
			// fileTextBoxAndButton
			// 
			fileTextBoxAndButton.AllowSkinning = true;
			fileTextBoxAndButton.ApplyControlFormatting = false;
			fileTextBoxAndButton.BackColor = SystemColors.Window;
			fileTextBoxAndButton.DirectoryDefaultTag = "GeneralDirectory";
			fileTextBoxAndButton.FilePathLabelText = "Directory:";
			fileTextBoxAndButton.FileTypes = FileTypes.Excel;
			fileTextBoxAndButton.FileUsage = FileUsage.Read;
			fileTextBoxAndButton.IsDirectory = true;
			fileTextBoxAndButton.Location = new Point(-3, 27);
			fileTextBoxAndButton.Margin = new Padding(5, 5, 5, 5);
			fileTextBoxAndButton.Name = "fileTextBoxAndButton";
			fileTextBoxAndButton.Size = new Size(747, 52);
			fileTextBoxAndButton.TabIndex = 0;
			// 
			// checkBoxAppend
			// 
			checkBoxAppend.AutoSize = true;
			checkBoxAppend.BackColor = SystemColors.Window;
			checkBoxAppend.Location = new Point(4, 86);
			checkBoxAppend.Margin = new Padding(4, 4, 4, 4);
			checkBoxAppend.Name = "checkBoxAppend";
			checkBoxAppend.Size = new Size(291, 21);
			checkBoxAppend.TabIndex = 1;
			checkBoxAppend.Text = "Append to the same file (as Excel sheets)";
			checkBoxAppend.UseVisualStyleBackColor = true;
			checkBoxAppend.CheckedChanged += checkBoxAppend_CheckedChanged;
			// 
			// panel1
			// 
			panel1.Dock = DockStyle.Fill;
			panel1.Location = new Point(0, 0);
			panel1.Name = "panel1";
			panel1.Controls.Add(checkBoxAppend);
			panel1.Controls.Add(fileTextBoxAndButton);
			panel1.Size = new Size(744, 351);
			panel1.TabIndex = 2;
			// 
			// WizardPageDbBatchExcelDestination
			// 
			AutoScaleDimensions = new SizeF(8F, 16F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(panel1);
			Margin = new Padding(5, 5, 5, 5);
			Name = "WizardPageDbBatchExcelDestination";
			Size = new Size(705, 351);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
