/*
 * Names the two kinds of API import form: the API wizard or the AI wizard.
 */
namespace Selmerel.QueryEditor
{
    public enum ApiImportFormType
    {
        ApiWizard,
        AiWizard
    }
}
