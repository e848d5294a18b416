/*
 * Names the kinds of change to an AI template document, covering the template, structured output,
 * versions, LLMs, tests, evaluation and tools.
 */
namespace Selmerel.Transfer;

public enum AiTemplateDocumentTransactionType
{

    UpdateTemplate,

    ChangeStructuredOutput,

    AddVersion,

    RemoveVersion,

    UpdateVersion,

    AddLlm,

    RemoveLlm,

    UpdateLlm,

    SelectedVersionChanged,

    SelectedLlmChanged,

    ChangeLlm,

    AddTest,

    RemoveTest,

    UpdateTest,

    UpdateEvaluation,

    UpdateTools,

    SelectedToolsChanged
}
