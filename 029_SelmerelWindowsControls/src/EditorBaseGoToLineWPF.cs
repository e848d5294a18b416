/*
 * Provides a go-to-line dialog: the user enters a 1-based line and column, and OK moves the given
 * syntax editor's caret there and scrolls it into view. When a maximum line is passed in, the
 * label shows the allowed range and the OK button is turned off while the line number is above it.
 * The key, value and focus handlers are attached when the dialog loads and detached when it
 * unloads, so they only act while it is shown.
 */
using System;
using System.ComponentModel;

namespace Selmerel.WindowsControls
{
	public partial class EditorBaseGoToLineWPF : Selmerel.BaseControls.OKCancelDialogFormWPF
	{
		private int MaxLineNumber { get; }

		/// <summary>
		/// Without a limit, MaxLineNumber stays 0, so the label suffix and the OK-button range
		/// check are both skipped.
		/// </summary>
		public EditorBaseGoToLineWPF(QuaneniaSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor editor)
		{
			Editor = editor;
			Init();
		}

		public EditorBaseGoToLineWPF(QuaneniaSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor editor, int maxLineNumber)
		{
			Editor = editor;
			// The limit is clamped to at least 1; for example, -5 becomes 1.
			MaxLineNumber = Math.Max(1, maxLineNumber);

			Init();

			// The maximum is set after Init because the spin box only exists once
			// InitializeComponent has run.
			LineNumberNumericUpDown.Maximum = Math.Max(1, maxLineNumber);
		}

		private QuaneniaSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor Editor { get; }

		private void Init()
		{
			InitializeComponent();
			CustomInitialization();
		}

		private void CustomInitialization()
		{
			SetLineNumberLabelText();
			Loaded += EditorBaseGoToLineWPF_Loaded;
			Unloaded += EditorBaseGoToLineWPF_Unloaded;
		}

		private void EditorBaseGoToLineWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
		{
			RemoveEventsFromControls();
		}

		private void EditorBaseGoToLineWPF_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			SetEventsToControls();
		}

		private void SetLineNumberLabelText()
		{
			if (MaxLineNumber <= 0)
				return;

			// With a limit of 250, " (1 - 250)" is appended to the label's existing text.
			var lineLimitText = string.Format(" (1 - {0})", MaxLineNumber);
			LineNumberLabel.Content = LineNumberLabel.Content + lineLimitText;
		}

		private void SetEventsToControls()
		{
			LineNumberNumericUpDown.KeyDown += LineNumberColumnNumberNumericUpDownKeyPress;
			LineNumberNumericUpDown.ValueChanged += LineNumberNumericUpDownValueChanged;
			LineNumberNumericUpDown.LostFocus += LineNumberNumericUpDownLeave;
			ColumnNumberNumericUpDown.KeyDown += LineNumberColumnNumberNumericUpDownKeyPress;
			ColumnNumberNumericUpDown.ValueChanged += ColumnNumberNumericUpDownValueChanged;
		}

		private void RemoveEventsFromControls()
		{
			LineNumberNumericUpDown.KeyDown -= LineNumberColumnNumberNumericUpDownKeyPress;
			LineNumberNumericUpDown.ValueChanged -= LineNumberNumericUpDownValueChanged;
			LineNumberNumericUpDown.LostFocus -= LineNumberNumericUpDownLeave;
			ColumnNumberNumericUpDown.KeyDown -= LineNumberColumnNumberNumericUpDownKeyPress;
			ColumnNumberNumericUpDown.ValueChanged -= ColumnNumberNumericUpDownValueChanged;
		}

		private void LineNumberNumericUpDownLeave(object sender, EventArgs eventArgs)
		{
			double d;

			// If the line value's text form is empty when focus leaves, it is put back to 1.
			if (string.IsNullOrEmpty(LineNumberNumericUpDown.Value.ToString()) && double.TryParse("1", out d))
			{
				LineNumberNumericUpDown.Value = d;
			}
		}

		private void ColumnNumberNumericUpDownValueChanged(object sender, EventArgs eventArgs)
		{
			if (ColumnNumberNumericUpDown.Value < 1)
			{
				ColumnNumberNumericUpDown.Value = 1;
			}
		}

		private void CheckForIllegalValueOfLineNumber()
		{
			if (MaxLineNumber <= 0)
				return;

			// With a limit of 120, a value of 121 disables OK and 120 enables it again.
			if (LineNumberNumericUpDown.Value > MaxLineNumber)
			{
				DisableOkButton();
				return;
			}

			EnableOkButton();
		}

		private void DisableOkButton()
		{
			bitmapButtonOK.IsEnabled = false;
		}

		private void EnableOkButton()
		{
			bitmapButtonOK.IsEnabled = true;
		}

		private void LineNumberNumericUpDownValueChanged(object sender, EventArgs eventArgs)
		{
			// Values below 1 are raised to 1 before the range check, so only the upper bound can
			// disable OK.
			if (LineNumberNumericUpDown.Value < 1)
			{
				LineNumberNumericUpDown.Value = 1;
			}
			CheckForIllegalValueOfLineNumber();
		}

		private void LineNumberColumnNumberNumericUpDownKeyPress(object sender, System.Windows.Input.KeyEventArgs keyPressEventArgs)
		{
			AcceptIntegerOnly(keyPressEventArgs);
		}

		private static void AcceptIntegerOnly(System.Windows.Input.KeyEventArgs e)
		{
			// Allow Backspace ('\b').
			if (e.Key == System.Windows.Input.Key.Back)
			{
				return;
			}
			// Ignore anything that isn't a number.
			if (e.Key < System.Windows.Input.Key.D0 || e.Key > System.Windows.Input.Key.D9)
			{
				e.Handled = true;
			}
		}

		protected override void bitmapButtonOK_Click(object sender, EventArgs e)
		{
			var pos = new QuaneniaSoftware.Text.TextPosition(Math.Max(Convert.ToInt32(LineNumberNumericUpDown.Value), 1) - 1, Convert.ToInt32(ColumnNumberNumericUpDown.Value) - 1, false);
			Editor.ActiveView.Scroller.ScrollIntoView(pos, true);
			Editor.ActiveView.Selection.CaretPosition = pos;
			Editor.Focus();
			// The base handler runs last, after the caret has been moved and the editor focused.
			base.bitmapButtonOK_Click(sender, e);
		}
	}
}
