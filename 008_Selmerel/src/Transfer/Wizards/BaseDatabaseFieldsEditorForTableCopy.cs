using System;
using System.ComponentModel;

using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	/// <summary>
	/// Custom DatabaseFieldEditor used for table copy layouts
	/// </summary>
	public class BaseDatabaseFieldsEditorForTableCopy : DatabaseFieldsEditor
	{
		public TransferSetting Setting { get; set; }

		/// <summary>
		/// Instantiates a new instance of the <see cref="BaseDatabaseFieldsEditorForTableCopy"/> class.
		/// </summary>
		public BaseDatabaseFieldsEditorForTableCopy()
		{
			// Runs in the constructor, so the top panel with the clear and up/down buttons never
			// shows.
			HideClearAndUpdownButtons();
		}

		/// <summary>
		/// Hides Clear and Updown buttons.
		/// </summary>
		private void HideClearAndUpdownButtons()
		{
			this.panelTop.Visible = false;
		}

		/// <summary>
		/// Builds detablelayout grid for the required headers
		/// </summary>
		protected override void BuildGrid()
		{
			string[] requiredHeaders = new string[] { "Sequence", "Name", "Column Name", "Data Type", "Db Type", "Length", "Scale", "Allows Null", "Primary Key", "Identity" };
			BuildGrid(requiredHeaders);
		}

		/// <summary>
		/// Virtual method that is responsible for setting grid row cell values in response to the specified DetableLayout field.
		/// </summary>
		/// <param name="index">The index of the grid row to set.</param>
		/// <param name="field">The field to use as values to set for grid cells.</param>
		public override void SetFieldGridRow(int index, BaseField field)
		{
			DataGridViewRow row = this.dataGridView.Rows[index];
			// One slot per grid column; any slot not filled below stays null in the row.
			object[] values = new object[this.dataGridView.Columns.Count];

			// The row keeps the field it shows in its Tag.
			row.Tag = field;

			// The flag is raised only while values are written; finally clears it even when
			// filling throws.
			_UpdatingGrid = true;
			try
			{
				if (_DataTypeIndex >= 0)
				{
					values[_DataTypeIndex] = EnumProcessor.GetDescription(typeof(DataType), field.DataType);
				}

				if (_IsPrimaryKeyIndex > 0 && ShowPrimaryKey)
					values[_IsPrimaryKeyIndex] = field.IsPrimaryKey;

				base.SetValueForRowcell(values, _FieldSequenceIndex, field.Index);
				base.SetValueForRowcell(values, _FieldNameIndex, field.Name);
				base.SetValueForRowcell(values, _DescriptionIndex, field.Description);
				base.SetValueForRowcell(values, _DBDefaultValueIndex, field.DBDefaultValue);

				// Rows for SqlQueryLayoutField leave Allows Null and Default Value unset.
				if (!(field is Selmerel.Transfer.SqlQueryLayoutField))
				{
					if (_AllowsNullIndex > 0)
					{
						values[_AllowsNullIndex] = field.AllowsNull;
					}
					if (_DefaultValueIndex > 0)
					{
						// Default values are shown only for destination or shared layouts.
						if (IsDestinationLayout || IsSharedLayout)
						{
							values[_DefaultValueIndex] = field.DefaultValue;
						}
					}
				}

				// set grid row cell values in response to specific types of layouts
				SetFieldGridRowLayoutSpecific(values, row, field);

				row.SetValues(values);
			}
			finally
			{
				_UpdatingGrid = false;
			}
			// Verification runs after the row holds its values and the flag is cleared.
			VerifyFieldAndDisplayError(row, field);
		}

		private void InitializeComponent()
		{
			this.panelTop.SuspendLayout();
			((ISupportInitialize)this.errorProvider).BeginInit();
			this.SuspendLayout();
			// 
			// BaseDatabaseFieldsEditorForTableCopy
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.BackColor = SystemColors.Window;
			this.helpProvider.SetHelpKeyword(this, "Layout_Attributes_for_Source_and_Destination.htm");
			this.helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			this.Name = "DatabaseFieldsEditorForTableCopy";
			this.helpProvider.SetShowHelp(this, true);
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			((ISupportInitialize)this.errorProvider).EndInit();
			this.ResumeLayout(false);
		}
	}
}
