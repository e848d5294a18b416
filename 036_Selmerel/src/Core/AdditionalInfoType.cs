/*
 * Kinds of attached content; None is 0, so it is the default value.
 */
namespace Selmerel.Core
{
    public enum AdditionalInfoType
    {
        None,
        Text,
        PythonCode,
        SqlStatement,
        AiPrompt,
        AiResult,
        AiFunctionCall,
        FileContent,
        HtmlRequest,
        JsonRequest,
        Response
    }
}
