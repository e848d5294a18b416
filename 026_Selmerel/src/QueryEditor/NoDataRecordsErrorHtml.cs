/*
 * Error page for a command that produced no data records, showing the localized message as
 * centered text.
 */
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public class NoDataRecordsErrorHtml : IErrorHtml
    {
        public string GetErrorHtml()
        {
            var message = Localizable.Strings.CommandDidNotGenerateAnyDataRecords;
            return HtmlDesignTemplates.GetCenteredText(message);
        }
    }
}
