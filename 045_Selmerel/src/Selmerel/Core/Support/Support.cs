/*
 * Turns an ErrorInfo chain into plain text and hands it to the system's default mail handler as a
 * mailto link addressed to support. Any failure while building or launching is rethrown as
 * CPException with a localized message and the original exception inside.
 */
using System;
using System.Text;
using Selmerel.Localization;

namespace Selmerel.Core.Support
{
    [Serializable()]
    public class Support
    {
        public void EmailToSelmerel(ErrorInfo e)
        {
            try
            {                
                string msg = BuildMessageBody(e);

                // Only the raw body is cut to 1990 characters; escaping comes after the cut, so
                // the URL can grow past that, e.g. each space becomes %20.
                var startInfo = new System.Diagnostics.ProcessStartInfo(string.Format("mailto:{0}?subject={1}&body={2}", "support@vendor.example", Uri.EscapeDataString("Lorlavia 2.0 Support"), Uri.EscapeDataString(msg.Length > 1990 ? msg.Substring(0, 1990) : msg)))
                {
                    // Lets the shell open the mailto URL with the registered mail program instead
                    // of starting it as an executable.
                    UseShellExecute = true
                };
                System.Diagnostics.Process.Start(startInfo);
            }
            catch (Exception exc)
            {
                throw new CPException(Localizable.Messages.ErrorSendingEmailToSupport.Text, exc);
            }
        }

        private string BuildMessageBody(ErrorInfo e)
        {
            var body = new StringBuilder();
            // A null ErrorInfo gives an empty body, not an error.
            if (e != null)
            {
                AddToBody(e, body);
            }
            return body.ToString();
        }

        /// <summary>
        /// Recurses through InnerErrorInfo, outermost error first, each followed by two blank
        /// lines.
        /// </summary>
        private void AddToBody(ErrorInfo e, StringBuilder body)
        {
            if (e.Message != null)
                body.AppendLine($"Message: {e.Message}");

            if (e.StackTrace != null)
                body.AppendLine($"Stack Trace: {e.StackTrace}");

            body.AppendLine();
            body.AppendLine();

            if (e.InnerErrorInfo != null)
                AddToBody(e.InnerErrorInfo, body);
        }
    }
}
