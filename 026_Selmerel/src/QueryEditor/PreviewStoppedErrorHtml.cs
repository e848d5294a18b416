/*
 * Error page for a preview the user cancelled, showing the localized message as centered text.
 */
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public class PreviewStoppedErrorHtml : IErrorHtml
    {
        public  string GetErrorHtml()
        {
            var message = Localizable.Messages.PreviewCancelledByUser.Text;
            return HtmlDesignTemplates.GetCenteredText(message);
        }
    }
}
