/*
 * Kinds of trace content, numbered implicitly from Text = 0 to Markdown = 7.
 */
namespace Selmerel.Core;
public enum TraceContentType
{
    Text,
    Json,
    Xml,
    Html,
    Sql,
    LlmPrompt,
    LlmResponse,
    Markdown
}
