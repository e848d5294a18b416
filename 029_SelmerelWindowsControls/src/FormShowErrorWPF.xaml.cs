/*
 * Shows an error dialog built from a message and an exception. Every ShowError overload routes to
 * the three-argument one. That overload appends each nested exception message, fills the detail
 * box with the exception type and full text, and optionally hides the More button. It then opens
 * the window modally at its collapsed height. The More button toggles between the collapsed 235
 * height and an expanded 700 height, based on its current caption.
 */
using System;
using System.Text;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Summary description for FormShowError.
	/// </summary>
	public partial class FormShowErrorWPF : BaseWindowWpf
	{
		public FormShowErrorWPF()
		{
			InitializeComponent();
			Icon = IconManager.GetIcon("Error");
		}

		public static void ShowError(Exception ex)
		{
			ShowError(String.Empty, ex, true);
		}

		public static void ShowError(string message, Exception ex, bool showDetails)
		{
			FormShowErrorWPF form = new FormShowErrorWPF();

		    if (ex != null)
		    {
		        // The exception messages are appended directly after the given text, with no
		        // separator between them.
		        message += GetMessageStack(ex);
            }
			
		    form.labelError.Content = message;
			// With a null exception the detail text is empty.
			form.textBoxDetail.Text = GetExceptionStackTraceString(ex);

			if (!showDetails)
			{
				form.buttonMore.Visibility = Visibility.Hidden;
			}
			// Every dialog opens collapsed with the detail label hidden, whatever showDetails is.
			form.Height = 235;
			form.labelDetail.Visibility = Visibility.Hidden;

			form.buttonOK.Focus();
			form.ShowDialog();
		}

	    private static string GetMessageStack(Exception ex)
	    {
	        var exception = ex;
	        var indentCount = 0;
	        var message = string.Empty;

	        do
	        {
	            if (message != string.Empty)
	            {
                    message += "\n";
                }
	            // Each nesting level is indented two more spaces, so an outer message A with inner
	            // message B yields A, a newline, then two spaces and B.
	            message += (new string(' ', indentCount * 2)) + exception.Message;
	            exception = exception.InnerException;
	            indentCount++;
	        } while (exception != null);

	        return message;
	    }

		static public void ShowError(Exception ex, bool showDetails)
		{
			ShowError(string.Empty, ex, showDetails);
		}

		static public void ShowError(string message, Exception ex)
		{
			ShowError(message, ex, true);
		}

		private static string GetExceptionStackTraceString(Exception ex)
		{
			if (ex == null)
			{
				return string.Empty;
			}

			StringBuilder stackTraceBuilder = new StringBuilder();
			stackTraceBuilder.Append(Localizable.Strings.ExceptionTypern);
			stackTraceBuilder.Append(ex.GetType() + "\r\n");

			stackTraceBuilder.Append(Localizable.Strings.StackTracern);
			stackTraceBuilder.Append(ex);
			return stackTraceBuilder.ToString();
		}

		void buttonMore_Click(object sender, System.EventArgs e)
		{
			// The expanded or collapsed state is read from the button caption, not from a separate
			// flag.
			if (buttonMore.Content.ToString() == Localizable.Strings.More)
			{
				Height = 700;
				labelDetail.Visibility = Visibility.Visible;
				buttonMore.Content = Localizable.Strings.HideDetail;
			}
			else
			{
				Height = 235;
				labelDetail.Visibility = Visibility.Hidden;
				buttonMore.Content = Localizable.Strings.More;
			}
		}

		void buttonOK_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

			buttonOK.Content = Localizable.Controls.FormShowError_buttonOK_Text;
            buttonMore.Content = Localizable.Controls.FormShowError_buttonMore_Text;
            labelDetail.Content = Localizable.Controls.FormShowError_labelDetail_Text;
            Title = Localizable.Controls.FormShowError_Text;
        }
    }
}
