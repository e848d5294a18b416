/*
 * Kinds of change to an MCP test sequence document and its cases.
 */
namespace Selmerel.DataTransfer;

public enum McpTestSequenceDocumentTransactionType
{
    UpdateTestSequence,
    AddTestCase,
    RemoveTestCase,
    UpdateTestCase,
    UpdateExecutionSettings
}
