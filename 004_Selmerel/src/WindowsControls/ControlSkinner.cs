/*
 * Sets a background colour on a control and, recursively, on all its child controls. An ISkinnable
 * control whose AllowSkinning is false is skipped together with its whole subtree. ControlAdded is
 * hooked so controls added later get the last colour used. DataGridView children get single header
 * borders. TextBox children switch between that colour and SystemColors.Control as they are
 * enabled or disabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
	public class ControlSkinner
	{
		/// <summary>
		/// Shared by every call. Each SkinControl overwrites it, and the ControlAdded and TextBox
		/// handlers read it when they run, so they always use the colour from the most recent
		/// SkinControl call.
		/// </summary>
		private static Color backgroundColor = SystemColors.Window;
		private static readonly Color disabledBackgroundColor = SystemColors.Control;

		public static void SkinControl(Control control)
		{
			SkinControl(control, backgroundColor);
		}

		public static void SkinControl(Control control, Color color)
		{
			if (control is ISkinnable)
			{
				if (!((ISkinnable) control).AllowSkinning)
				{
					return;
				}
			}

			backgroundColor = color;
			control.BackColor = color;

			control.ControlAdded += control_ControlAdded;

			// Each child is skinned recursively before its grid or text box settings are applied.
			foreach (Control c in control.Controls)
			{
				SkinControl(c, color);
				if (c is DataGridView)
				{
					SetGridControlProperties(c as DataGridView);
				}

				if (c is TextBox)
				{
					SetTextBoxControlProperties(c as TextBox);
				}
			}
		}

		private static void control_ControlAdded(object sender, ControlEventArgs e)
		{
			SkinControl(e.Control, backgroundColor);
		}

		private static void SetGridControlProperties(DataGridView view)
		{
			view.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			view.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
		}

		private static void SetTextBoxControlProperties(TextBox textBox)
		{
			textBox.EnabledChanged += textBox_EnabledChanged;
			// HandleCreated uses the same logic, so a text box that is disabled when its handle is
			// created gets the disabled colour at once.
			textBox.HandleCreated += textBox_VisibleChanged;
		}

		private static void textBox_VisibleChanged(object sender, EventArgs e)
		{
			if ((sender as TextBox).Enabled)
			{
				(sender as TextBox).BackColor = backgroundColor;
			}
			else
			{
				(sender as TextBox).BackColor = disabledBackgroundColor;
			}
		}

		private static void textBox_EnabledChanged(object sender, EventArgs e)
		{
			if ((sender as TextBox).Enabled)
			{
				(sender as TextBox).BackColor = backgroundColor;
			}
			else
			{
				(sender as TextBox).BackColor = disabledBackgroundColor;
			}
		}
	}
}
