/*
 * Edits a workflow step that launches an external program: the executable, arguments, startup
 * directory, run-as account, password, success value, timeout and the wait and fail flags.
 * RefreshView copies each field of the step into its control while _Suspended is raised. Each
 * change handler writes one field back unless _Suspended is set, so loading a step never counts as
 * an edit. The designer context is passed on to both path pickers. The success value and timeout
 * boxes are enabled only while waiting for the program is checked.
 */
using System;
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Controls
{
	public partial class RunProgramControlWPF
	{
		/// <summary>
		/// Backing store for DesignerContext; the setter also forwards the value to the two path
		/// pickers.
		/// </summary>
		private DesignerContext _DesignerContext;

		public RunProgramControlWPF()
		{
			InitializeComponent();
            textBoxExecutable.FilePathChanged += FilePathTextBoxFilePathTextChanged;
            fileTextBoxAndButtonStartUpDirectory.FilePathChanged += fileTextBoxAndButtonStartUpDirectory_FilePathChanged;
            textBoxArgs.TextChanged += textBoxArguments_TextChanged;
			textBoxSuccessValue.TextChanged += textBoxSuccessValue_TextChanged;

			checkBoxFailTaskIfNotSuccess.Click += checkBoxFailTaskIfNotSuccess_CheckedChanged;
			checkBoxWaitForTask.Click += checkBoxWaitForTask_CheckedChanged;

			textBoxRunAs.TextChanged += textBoxRunAs_TextChanged;
			textBoxPassword.TextChanged += textBoxPassword_TextChanged;
			textBoxTimeout.TextChanged += textBoxTimeout_TextChanged;
		}

		public override DesignerContext DesignerContext
		{
			get => _DesignerContext;
			set
			{
				_DesignerContext = value;
				fileTextBoxAndButtonStartUpDirectory.DesignerContext = value;
				textBoxExecutable.DesignerContext = value;
			}
		}

		public IFlowItemDataRunProgram Action
		{
			// Yields null when the base action is not a run-program step.
			get => base.Action as IFlowItemDataRunProgram;
			set => base.Action = value;
		}

		protected override void RefreshView()
		{
			// The earlier suspension state is restored rather than cleared, so a refresh that
			// starts while already suspended leaves the control suspended.
			bool wasSuspended = _Suspended;
			try
			{
				_Suspended = true;

				textBoxArgs.Text = Action.Parameters;
				textBoxExecutable.FilePath = Action.ProgramName;
				fileTextBoxAndButtonStartUpDirectory.FilePath = Action.StartupDirectory;
				fileTextBoxAndButtonStartUpDirectory.IsDirectory = true;
				textBoxExecutable.FileTypes = [FileType.Exe];
				textBoxRunAs.Text = Action.RunAs;
				textBoxSuccessValue.Text = Action.SuccessValue.ToString();
				textBoxTimeout.Text = Action.Timeout.ToString();
				checkBoxFailTaskIfNotSuccess.IsChecked = Action.FailIfUnsuccessful;
				checkBoxWaitForTask.IsChecked = Action.WaitForJobToFinish;
				textBoxPassword.Text = Action.Password.Value;
				SetControlVisiblity();
			}
			finally
			{
				_Suspended = wasSuspended;
			}
		}

		private void SetControlVisiblity()
		{
			// An indeterminate (null) checkbox counts as unchecked, which disables both boxes.
			textBoxSuccessValue.IsEnabled = textBoxTimeout.IsEnabled = checkBoxWaitForTask.IsChecked.GetValueOrDefault();
		}

		protected override void LocalizeStrings()
		{
			// The base strings are applied first, and then this control's own labels.
			base.LocalizeStrings();

			Arguments.Content = Localizable.Controls.RunProgramControl_Arguments_Text;
            labelSuccessValue.Content = Localizable.Controls.RunProgramControl_labelSuccessValue_Text;
            checkBoxFailTaskIfNotSuccess.Content = Localizable.Controls.RunProgramControl_checkBoxFailTaskIfNotSuccess_Text;
            groupBox1.Text = Localizable.Controls.RunProgramControl_groupBox1_Text;
            labelRunIn.Content = Localizable.Controls.RunProgramControl_labelRunIn_Text;
            labelExePath.Content = Localizable.Controls.RunProgramControl_labelExePath_Text;
            label1.Content = Localizable.Controls.RunProgramControl_label1_Text;
            checkBoxWaitForTask.Content = Localizable.Controls.RunProgramControl_checkBoxWaitForTask_Text;
            label2.Content = Localizable.Controls.RunProgramControl_label2_Text;
            label3.Content = Localizable.Controls.RunProgramControl_label3_Text;
        }

		private void checkBoxFailTaskIfNotSuccess_CheckedChanged(object sender, EventArgs e)
		{
			if (_Suspended)
			{
				return;
			}

			Action.FailIfUnsuccessful = checkBoxFailTaskIfNotSuccess.IsChecked.GetValueOrDefault();
		}

		private void checkBoxWaitForTask_CheckedChanged(object sender, EventArgs e)
		{
			if (_Suspended)
			{
				return;
			}

			Action.WaitForJobToFinish = checkBoxWaitForTask.IsChecked.GetValueOrDefault();
			// The enabled state is recomputed here because this handler and RefreshView are the
			// only callers of this private method.
			SetControlVisiblity();
		}

		private void textBoxRunAs_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended)
			{
				return;
			}

			Action.RunAs = textBoxRunAs.Text;
		}

		private void textBoxPassword_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended)
			{
				return;
			}
			// Each keystroke stores a new EncryptedString on the step and then sets its text
			// through the step's Password property.
			var password = new EncryptedString();
            Action.Password = password;
            Action.Password.Value = textBoxPassword.Text;
		}

		private void textBoxSuccessValue_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended)
			{
				return;
			}

			// The stored value is passed by reference so that SetIntegerField can replace it from
			// the box's text, and whatever the helper leaves there is written back to the step.
			var value = Action.SuccessValue;
			SetIntegerField(textBoxSuccessValue, ref value);
			Action.SuccessValue = value;
		}

		private void textBoxTimeout_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended)
			{
				return;
			}

			var timeout = Action.Timeout;
			// Follows the same by-reference round trip as the success value.
			SetIntegerField(textBoxTimeout, ref timeout);
			Action.Timeout = timeout;
		}

		private void textBoxArguments_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended)
			{
				return;
			}

			Action.Parameters = textBoxArgs.Text;
		}

        private void FilePathTextBoxFilePathTextChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            // Updates the step's existing FilePath in place through SetPath instead of assigning
            // the picker's FilePath object.
            Action.ProgramName.SetPath(textBoxExecutable.FilePath.Path, true);
        }

        private void fileTextBoxAndButtonStartUpDirectory_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            // As with the executable, the directory is copied into the step's own FilePath object.
            Action.StartupDirectory.SetPath(fileTextBoxAndButtonStartUpDirectory.FilePath.Path, true);
        }
    }
}
