/*
 * Fills Windows Forms and WPF combo boxes with an enum type's descriptions and converts between
 * the selected description and the enum value. It also holds integer helpers for text boxes. The
 * items are description strings, so GetEnumFromCombo and SetComboValue expect a combo filled by
 * FillComboWithType for the same type.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.BaseControls
{
	public static class ControlUtils
	{
		/// <summary>
		/// Fills the combo with items from the enum type.  Picks the enum
		/// descriptions.
		/// </summary>
		public static void FillComboWithType(ComboBox comboBox, Type enumType)
		{
			comboBox.Items.Clear();
			foreach (var item in EnumProcessor.GetDescriptions(enumType))
			{
				comboBox.Items.Add(item);
			}
		}

		public static object GetEnumFromCombo(ComboBox coboBox, Type enumType)
		{
			// With nothing selected this is null, and the method returns null without calling
			// EnumProcessor.
			var desriptiveValue = (string)coboBox.SelectedItem;
			if (string.IsNullOrEmpty(desriptiveValue))
				return null;

			return EnumProcessor.GetValueForDescription(enumType, desriptiveValue);
		}

		public static void SetComboValue(ComboBox combo, Type enumType, object value)
		{
			string description = EnumProcessor.GetDescription(enumType, value);
			combo.SelectedItem = description;
		}

		// The same three for WPF combo boxes, also callable as extension methods.
		public static void FillComboWithType(this System.Windows.Controls.ComboBox comboBox, Type enumType)
		{
			comboBox.Items.Clear();
			foreach (var item in EnumProcessor.GetDescriptions(enumType))
			{
				comboBox.Items.Add(item);
			}
		}

		public static object GetEnumFromCombo(this System.Windows.Controls.ComboBox comboBox, Type enumType)
		{
			var descriptiveValue = (string)comboBox.SelectedItem;
			if (string.IsNullOrEmpty(descriptiveValue))
				return null;

			return EnumProcessor.GetValueForDescription(enumType, descriptiveValue);
		}

		public static void SetComboValue(this System.Windows.Controls.ComboBox combo, Type enumType, object value)
		{
			combo.SelectedItem = EnumProcessor.GetDescription(enumType, value);
		}

		#region integer/string fields

		public static int GetInteger(System.Windows.Forms.TextBox boxControl)
		{
			int result = 0;
			// Text that is not an integer, such as "12a" or empty text, gives 0, because TryParse
			// sets result to 0 when it fails.
			int.TryParse(boxControl.Text, out result);
			return result;
		}

		public static void SetIntegerField(TextBox box, ref int integerField)
		{
			int result = 0;
			// On bad input the box shows the field's current value again and the field keeps its
			// value. For example, field 5 and text "x" show "5" again.
			if (!int.TryParse(box.Text, out result))
			{
				box.Text = integerField.ToString();
				return;
			}
			integerField = result;
		}
		#endregion
	}
}
