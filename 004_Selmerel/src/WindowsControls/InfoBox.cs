/*
 * Shows error, warning, question and plain message dialogs, mostly captioned with the application
 * name from the context. Errors go to a WPF exception dialog; warnings, questions, validations and
 * messages use the WinForms MessageBox. Overloads that take an owner implementing
 * ISynchronizeInvoke hop onto that owner's thread through Invoke and a private Perform method
 * before showing anything. One error overload follows the InnerException chain and pulls a
 * "Message" field out of JSON text. ShowYesNoCancelWithCheckBox builds its own modal form and
 * returns both the checkbox state and the button pressed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Newtonsoft.Json.Linq;
using static Selmerel.Localization.Localizable;
using FormShowException = Selmerel.IDE.FormShowExceptionWPF;

namespace Selmerel.WindowsControls
{
	public class InfoBox
	{
		/// <summary>
		/// Delegate types match the Perform methods so Invoke can call them on the owner's thread.
		/// </summary>
		private delegate void ShowErrorDelegate(IWin32Window owner, ErrorInfo errorInfo);
		
		private delegate void ShowExceptionDelegate(IWin32Window owner, Exception ex);
		
		private delegate void ShowMessageDelegate(IWin32Window owner, string message);

		public static void ShowError(IWin32Window owner, ErrorInfo errorInfo)
		{
			// When the owner control was created on another thread, Invoke blocks until
			// PerformShowError has run on that thread, because WinForms controls may only be
			// touched from the thread that owns them.
			if (owner is ISynchronizeInvoke && ((ISynchronizeInvoke)owner).InvokeRequired)
			{
				((ISynchronizeInvoke)owner).Invoke(new ShowErrorDelegate(PerformShowError), new object[2] { owner, errorInfo });
			}
			else
			{
				PerformShowError(owner, errorInfo);
			}
		}

		private static void PerformShowError(IWin32Window owner, ErrorInfo errorInfo)
		{
			FormShowException.ShowErrorInfo(errorInfo, GetCaption());
		}

		public static void ShowError(Exception ex)
		{
			// A Task-style AggregateException holding exactly one inner exception is unwrapped so
			// the dialog shows the real cause; with zero or several inner exceptions the aggregate
			// itself is shown.
			if (ex is AggregateException aggregateException && aggregateException.InnerExceptions.Count == 1)
			{
				FormShowException.ShowException(aggregateException.InnerException, GetCaption());
			}
			else
			{
				FormShowException.ShowException(ex, GetCaption());
			}
        }

		/// <summary>
		/// Maps the WPF result onto DialogResult so callers work with one result type; every result
		/// other than Cancel becomes Ignore.
		/// </summary>
		public static DialogResult ShowFatalError(Exception ex)
		{
			// The WPF dialog's Quit gives Cancel; the callers end the program on Abort.
			return FormShowException.ShowFatalException(ex, GetCaption()) == System.Windows.MessageBoxResult.Cancel
				? DialogResult.Abort
				: DialogResult.Ignore;
		}

		/// <summary>
		/// The application name, read from the context on each call.
		/// </summary>
		private static string GetCaption()
		{
            return JaldaLinContext.ApplicationName;
		}

		public static void ShowError(IWin32Window owner, Exception ex)
		{
			if (owner is ISynchronizeInvoke && ((ISynchronizeInvoke)owner).InvokeRequired)
			{
				((ISynchronizeInvoke)owner).Invoke(new ShowExceptionDelegate(PerformShowError), new object[2] { owner, ex });
			}
			else
			{
				PerformShowError(owner, ex);
			}
		}

		/// <summary>
		/// Reached directly or, through Invoke, on the owner's thread.
		/// </summary>
		private static void PerformShowError(IWin32Window owner, Exception ex)
		{
			FormShowException.ShowException(null, ex, GetCaption(), false);
		}

		public static void ShowError(Exception ex, string message)
		{
			FormShowException.ShowException(ex, message, GetCaption());
		}

		/// <summary>
		/// With showLastError the text shown comes from the innermost exception, while the outer
		/// exception is still passed along. For example, "Request failed" wrapping an exception
		/// whose message is {"Message":"Not found"} shows "Not found".
		/// </summary>
		public static void ShowError(Exception ex, bool showLastError)
		{
			if (showLastError)
			{
				var exInner = ex;
				var finalMessage = ex.Message;
				// Walks to the end of the chain; for an exception with no inner one, exInner stays
				// ex and its own message is used.
				while (exInner.InnerException != null)
				{
					exInner = exInner.InnerException;
				}

				if (exInner != null)
				{
					finalMessage = ExtractMsgFromJsonString(exInner.Message);
				}

				ShowError(ex, finalMessage);
			}
			else
			{
				ShowError(ex);
			}
		}

		/// <summary>
		/// Returns the value of "Message" or "message" when the text looks like JSON and parses.
		/// Otherwise it returns the text as given, so plain "Timeout" comes back unchanged and "
		/// {"message":"Timeout"} " gives "Timeout".
		/// </summary>
		private static string ExtractMsgFromJsonString(string jsonString)
		{
			var finalMessage = jsonString;
			// finalMessage still holds the untrimmed input, which is returned when the text is not
			// bracketed or fails to parse.
			jsonString = jsonString.Trim();
			// The bracket test keeps ordinary text away from the parser and its exceptions.
			if ((jsonString.StartsWith("{") && jsonString.EndsWith("}")) || //For object
				(jsonString.StartsWith("[") && jsonString.EndsWith("]")))   //For array
			{
				try
				{
					var jobj = JToken.Parse(jsonString);
					// The capitalised key is checked first, so it wins when both keys are present.
					if(jobj["Message"] != null)
					{
						finalMessage = jobj["Message"].ToString();
					}
					else if(jobj["message"] != null)
					{
						finalMessage = jobj["message"].ToString();
					}
					else
					{
						// JSON that parses but has neither key yields the trimmed text.
						finalMessage = jsonString.ToString();
					}
				}
				catch
				{
					//Do nothing, when invalid json obj is sended to json parse, it will throw error
				}
			}
			return finalMessage;
		}

		public static void ShowError(string text)
		{
			FormShowException.ShowException(text, GetCaption(), false);
		}

		/// <summary>
		/// Unlike the other text overloads, the caller picks the caption and the ignoreVersion
		/// flag.
		/// </summary>
		public static void ShowError(string message, string caption, bool ignoreVersion = false)
		{
			FormShowException.ShowException(message, caption, ignoreVersion);
		}

		public static void ShowError(IWin32Window owner, string message)
		{
			FormShowException.ShowException(message, GetCaption(), false);
		}

		private static void ShowError(IWin32Window owner, string message, string caption)
		{
			FormShowException.ShowException(message, GetCaption(), false);
		}

		/// <summary>
		/// Unlike ShowMessage(owner, ...), this does not marshal through Invoke, so callers on a
		/// worker thread must switch to the owner's thread first.
		/// </summary>
		public static void ShowWarning(IWin32Window owner, string message)
		{
			MessageBox.Show(owner, message, GetCaption(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		public static DialogResult ShowYesNo(string message)
		{
			return MessageBox.Show(message, string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}

		public static DialogResult ShowYesNo(IWin32Window owner, string message)
		{
			// Button2 is the default, so pressing Enter answers No.
			return MessageBox.Show(owner, message, GetCaption(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}

		public static DialogResult ShowYesNoWithCaption(string message, string Caption)
		{
			return MessageBox.Show(message, Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}

		/// <summary>
		/// defaultButton decides which of Yes, No or Cancel Enter selects.
		/// </summary>
		public static DialogResult ShowYesNoWithCancel(IWin32Window owner, string message,
			MessageBoxDefaultButton defaultButton)
		{
			return MessageBox.Show(owner, message, GetCaption(), MessageBoxButtons.YesNoCancel,
				MessageBoxIcon.Question, defaultButton);
		}

		public static DialogResult ShowYesNo(IWin32Window owner, string message,
			MessageBoxDefaultButton defaultButton)
		{
			return MessageBox.Show(owner, message, GetCaption(), MessageBoxButtons.YesNo,
				MessageBoxIcon.Question, defaultButton);
		}

		public static DialogResult ShowValidation(string message)
		{
			return MessageBox.Show(message, GetCaption(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		public static DialogResult ShowValidation(IWin32Window owner, string message)
		{
			return MessageBox.Show(owner, message, GetCaption(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		public static DialogResult Show(string message)
		{
			return MessageBox.Show(message);
		}

		public static DialogResult Show(IWin32Window owner, string message)
		{
			return MessageBox.Show(owner, message);
		}

		public static DialogResult ShowMessage(string message)
		{
			return MessageBox.Show(message, GetCaption(), MessageBoxButtons.OK);
		}

		/// <summary>
		/// string.Format fills the placeholders, so ("Saved {0} files", 3) shows "Saved 3 files";
		/// an unmatched brace in message throws FormatException.
		/// </summary>
		public static DialogResult ShowMessage(string message, params object[] args) 
		{
			return MessageBox.Show(string.Format(message, args), GetCaption(), MessageBoxButtons.OK);
		}

		/// <summary>
		/// Same thread hop as ShowError(owner, ...), with PerformShowMessage as the target.
		/// </summary>
		public static void ShowMessage(IWin32Window owner, string message)
		{
			if (owner is ISynchronizeInvoke && ((ISynchronizeInvoke)owner).InvokeRequired)
			{
				((ISynchronizeInvoke)owner).Invoke(new ShowMessageDelegate(PerformShowMessage), new object[2] { owner, message });
			}
			else
			{
				PerformShowMessage(owner, message);
			}
		}

		private static void PerformShowMessage(IWin32Window owner, string message)
		{
			MessageBox.Show(owner, message, GetCaption(), MessageBoxButtons.OK);
		}

		/// <summary>
		/// Builds a modal form with a text line, a checkbox and Yes/No/Cancel buttons, then returns
		/// the checkbox state together with the chosen button.
		/// </summary>
		public static (bool, DialogResult) ShowYesNoCancelWithCheckBox(string text, string checkBoxText, string caption)
		{
			var prompt = new Form();
			// Gives the prompt focus as soon as its window exists.
			prompt.HandleCreated += (sender, e) => { prompt.Focus();};
			prompt.StartPosition = FormStartPosition.CenterScreen;
			prompt.Icon = WinFormsIconManager.GetIcon("Info16");
			prompt.Width = 650;
			prompt.Height = 160;
			prompt.Text = caption;
			// Cancel stays the answer when the form is closed without a button, for example
			// through the close box.
			var result = DialogResult.Cancel;
			var panel = new System.Windows.Forms.FlowLayoutPanel() { Width = 500, Dock = System.Windows.Forms.DockStyle.Fill };
			var textLabel = new Label() { Text = text, Width = 500 };
			var checkbox = new CheckBox();
			checkbox.Width = 300;
			checkbox.Text = checkBoxText;
			var yesButton = new Button() { Text = Strings.Yes };
			// Each handler stores its answer in the captured result before closing; ShowDialog
			// then returns and the method reads result.
			yesButton.Click += (sender, e) => { result = DialogResult.Yes; prompt.Close();};
			var noButton = new Button() { Text = "No" };
			noButton.Click += (sender, e) => { result = DialogResult.No; prompt.Close();};
			var cancelButton = new Button() { Text = Strings.Cancel };
			cancelButton.Click += (sender, e) => { result = DialogResult.Cancel; prompt.Close();};
			// An empty label on its own row acts as a top spacer.
			Label label = new System.Windows.Forms.Label();
			label.Text = "";
			panel.Controls.Add(label);
			// Flow breaks put the spacer, the text and the checkbox each on their own row, with
			// the three buttons sharing the last row.
			panel.SetFlowBreak(label, true);
			panel.Controls.Add(textLabel);
			panel.SetFlowBreak(textLabel, true);
			panel.Controls.Add(checkbox);
			panel.SetFlowBreak(checkbox, true);
			panel.Controls.Add(yesButton);
			panel.Controls.Add(noButton);
			panel.Controls.Add(cancelButton);
			prompt.Controls.Add(panel);
			// Blocks until a button or the close box closes the form.
			prompt.ShowDialog();
			// ShowDialog hides the form rather than disposing it, so the checkbox can still be
			// read here.
			return (checkbox.Checked, result);
		}
	}
}
