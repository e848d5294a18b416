/*
 * Edits a direct field mapping by letting the user pick one source element from a drop-down. Init
 * fills the list from Fields and keeps only elements whose data type can convert to the target
 * field's type. Choosing an item writes the qualified source name to the map object, and
 * RefreshControls selects the stored source again. Items are owner-drawn, so each shows its Tag in
 * gray beside its name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;

using Selmerel.Localization;
using Selmerel.WindowsControls;
using CommandBase = Selmerel.IDE.CommandBase;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Summary description for MappingFieldMapDirectControl.
	/// </summary>
	public class MappingFieldMapDirectControl : MappingFieldMapControlBase
	{
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox comboBoxField;
		private System.Windows.Forms.Label label1;

		private MapUiObjectDirect UiMapObjectDirect
		{
			get { return (MapUiObjectDirect)this.UiMapObject; }
		}

		/// <summary>
		/// Prefix for the stored source field name; it is joined with the chosen element as
		/// SourceEntity.Element.
		/// </summary>
		public string SourceEntity { get; set; }

		public IEnumerable<IMetaElement> Fields
		{ 
			get; set; 
		}
		
		#region Constructor & Initialization
		public MappingFieldMapDirectControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			comboBoxField.SelectedIndexChanged += ComboBoxField_SelectedIndexChanged;
			comboBoxField.DrawMode = DrawMode.OwnerDrawFixed; 
			comboBoxField.DrawItem += comboBoxField_DrawItem;

			// Add any initialization after the InitializeComponent() call
		}

		private void ComboBoxField_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Refresh || comboBoxField.SelectedItem == null)
				return;

			// For SourceEntity Customer and item value Name, this stores Customer.Name; a null
			// SourceEntity yields .Name.
			UiMapObjectDirect.SourceFieldName = SourceEntity + "." + ((ComboBoxItem)comboBoxField.SelectedItem).Value?.ToString();
			UiMapObjectDirect.RefreshBackendObject();

			RaiseChanged();
		}
		#endregion Constructor & Initialization

		#region Protected Functions

		protected override void Init()
		{
			// Fields and the map object must be in place before Init runs, because the filter
			// reads both.
			FillComboBox();
		}

		private void FillComboBox()
		{			
			comboBoxField.Items.Clear();
			
			if (Fields == null)
				return;

			foreach (IMetaElement objField in Fields)
			{
				// Elements that cannot convert to the field's data type are left out of the list.
				if (ValueConverter.IsConversionAllowed(objField.DataType, UiMapObjectDirect.FieldDataType))
				{
					comboBoxField.Items.Add(new ComboBoxItem(objField.Name, objField.Name, objField.DataType));
				}
			}
		}

		private void comboBoxField_DrawItem(object sender, DrawItemEventArgs e)
		{
			// Index is -1 when the empty combo area is drawn, so there is no item to paint.
			if (e.Index < 0)
			{
				return;
			}

			e.DrawBackground();

			bool itemSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

			System.Drawing.Brush brush = itemSelected ? Brushes.GhostWhite : Brushes.Black;
			System.Drawing.Font fnt = ((ComboBox)sender).Font;

			var itemValue = (ComboBoxItem)((ComboBox)sender).Items[e.Index];
			
			// The width of the name is used as the x offset for the tag text, so the item reads as
			// the name followed by its tag in parentheses.
			var textSize = e.Graphics.MeasureString(itemValue.Text, fnt);
			var tagText = " (" + itemValue.Tag + ")";

			e.Graphics.DrawString(itemValue.Text, fnt, brush, new System.Drawing.PointF(e.Bounds.Location.X, e.Bounds.Location.Y));
			if (itemValue.Tag != null)
			{
				if (!itemSelected)
					brush = Brushes.Gray;
				e.Graphics.DrawString(tagText, this.Font, brush, new System.Drawing.PointF(e.Bounds.Location.X + textSize.Width, e.Bounds.Location.Y));
			}
		}
		
		protected override void RefreshControls()
		{
			_Refresh = true;

			if (UiMapObjectDirect.SourceFieldName != null)
				comboBoxField.Text = UiMapObjectDirect.GetSource(UiMapObjectDirect.SourceFieldName);
			_Refresh = false;
		}
        #endregion Protected Functions

		#region Localization
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			label1.Text = Localizable.Controls.labelSourceElement; 
		}
		#endregion Localization
		
		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
        #endregion Dispose

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.comboBoxField = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// comboBoxField
			// 
			this.comboBoxField.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxField.FormattingEnabled = true;
			this.comboBoxField.Location = new System.Drawing.Point(190, 3);
			this.comboBoxField.Name = "comboBoxField";
			this.comboBoxField.Size = new System.Drawing.Size(348, 21);
			this.comboBoxField.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(8, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(176, 18);
			this.label1.TabIndex = 1;
			this.label1.Text = "Source Element:";
			// 
			// MappingFieldMapDirectControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxField);
			this.Name = "MappingFieldMapDirectControl";
			this.Size = new System.Drawing.Size(825, 256);
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code
	}
}
