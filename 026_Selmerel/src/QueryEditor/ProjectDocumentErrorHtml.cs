/*
 * Error page for a file that belongs to no project, showing the localized message as centered text
 * through HtmlDesignTemplates.
 */
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public class ProjectDocumentErrorHtml : IErrorHtml
    {
        public  string GetErrorHtml()
        {
            var message = Localizable.Messages.CurrentFileDoesNotBelongToAnyProject.Text;
            return HtmlDesignTemplates.GetCenteredText(message);
        }
    }
}
