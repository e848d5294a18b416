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
        LlmFunction,
        ProcessData,
        SqlLog,
        Sql,
        Query,
        ProcessedData,
        LlmResult,
        LlmContext,
        FileContent,
        HtmlRequest,
        JsonRequest,
        Python,
        Response
    }
}
