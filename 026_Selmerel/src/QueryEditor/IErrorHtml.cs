/*
 * Declares one method that returns error content as an HTML string.
 */
namespace Selmerel.QueryEditor
{
    public interface IErrorHtml
    {
        string GetErrorHtml();
    }
}
