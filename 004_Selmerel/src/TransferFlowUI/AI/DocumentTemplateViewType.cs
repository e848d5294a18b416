/*
 * Kinds of document template view, numbered explicitly 0 through 13 so each value stays fixed if
 * members are reordered.
 */
namespace Selmerel.TransferFlowUI.AI;
public enum DocumentTemplateViewType
{
    Template = 0,
    TemplateBuilder = 1,
    LlmGroup = 2,
    Llms = 3,
    Llm = 4,
    Prompt = 5,
    Versions = 6,
    TestCaseResultGroup = 7,
    TestCaseResult = 8,
    Evaluation = 9,
    StructuredOutput = 10,
    PromptVersions = 11,
    TestCases = 12,
    Tools = 13
}
