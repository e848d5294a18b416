/*
 * Gives transfer controls a shared base that holds a current object and redraws when it is set.
 * Setting CurrentInstance stores the value, enables the control only when the value is non-null,
 * and then calls the overridable RefreshView hook. Subclasses call RaiseCurrentInstanceReplaced to
 * pass the stored instance to listeners. The helpers format grid columns, turn CLR types into
 * display labels, and read cell values safely.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.TransferControls
{
	public class BaseControl : BaseUserControl
	{
		protected object CurrentInstanceValue;
		protected IContainer components;

		public BaseControl()
		{
			InitializeComponent();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object CurrentInstance
		{
			get
			{
				return CurrentInstanceValue;
			}
			set
			{
				CurrentInstanceValue = value;
				// A null instance disables the control and skips RefreshView, so an override of
				// RefreshView always receives a non-null instance.
				Enabled = value != null;
				if (value != null)
				{
					RefreshView();
				}
			}
		}

		public event CurrentInstanceReplaced CurrentInstanceReplaced;

		protected void RaiseCurrentInstanceReplaced()
		{
			CurrentInstanceReplaced?.Invoke(this, CurrentInstance);
		}

		public DataGridViewColumn SetColumnFormatting(DataGridViewColumn column, string name, Type type, int index)
		{
			column.ValueType = type;
			column.HeaderText = name;
			column.Name = name;
			column.DisplayIndex = index;
			return column;
		}

		protected string GetDisplayDatatype(Type type)
		{
			// Matching is by Type.Name alone, so typeof(long) gives "Integer", and any unlisted
			// type, such as decimal, falls back to "Text".
			var dataType = type.Name switch
			{
				"Int32" => "Integer",
				"Int64" => "Integer",
				"Single" => "Real Number",
				"Double" => "Real Number",
				"DateTime" => "Date time",
				"String" => "Text",
				"Boolean" => "Boolean",
				_ => "Text",
			};
			return dataType;
		}

		protected List<string> MakeSettingFieldCollection(ILayout layout)
		{
			// Returns null when layout is null, and the cast throws InvalidCastException for any
			// field that is not a DbLayoutField.
			return layout?.Fields.Cast<ILayoutField>().Select(field => ((DbLayoutField)field).Name).ToList();
		}

		protected string GetStringFromCellValue(object cellValue)
		{
			return cellValue?.ToString() ?? "";
		}

		protected int GetIntFromCellValue(object cellValue)
		{
			if (cellValue is not DBNull && cellValue != null)
			{
				// Only boxed int or long values convert: the string "5" or a double gives 0, and a
				// long outside the int range makes Convert.ToInt32 throw OverflowException.
				if (cellValue is int or long)
				{
					return (cellValue as int?) ?? Convert.ToInt32(cellValue);
				}
			}
			return 0;
		}

		protected virtual void RefreshView()
		{
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			helpProvider.HelpNamespace = Localizable.Controls.BaseControl_helpProvider_HelpNamespace;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // BaseControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BaseControl";
            this.ResumeLayout(false);

		}
	}
}
