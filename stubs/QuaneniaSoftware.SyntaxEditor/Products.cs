// Stand-in for QuaneniaSoftware SyntaxEditor (product string resources), written from the calls this product makes; not the vendor's code.
namespace QuaneniaSoftware.Products.SyntaxEditor
{
    public enum SRName { CodeSnippetSelectionSessionEncompassingLabel, CodeSnippetSelectionSessionExpansionLabel }

    // No resource file ships with the stand-in: a string is its name.
    public static class SR
    {
        public static string GetString(SRName name) => name.ToString();
    }
}

namespace QuaneniaSoftware.Products.SyntaxEditor.Addons.Python
{
    // Names of the add-on's strings; the add-on's own SR (part 060) reads them.
    public enum SRName
    {
        IntelliPromptCompletionFilterButtonClasses, IntelliPromptCompletionFilterButtonClassesToolTip,
        IntelliPromptCompletionFilterButtonFunctions, IntelliPromptCompletionFilterButtonFunctionsToolTip,
        IntelliPromptCompletionFilterButtonKeywords, IntelliPromptCompletionFilterButtonKeywordsToolTip,
        IntelliPromptCompletionFilterButtonModules, IntelliPromptCompletionFilterButtonModulesToolTip,
        IntelliPromptCompletionFilterButtonPackages, IntelliPromptCompletionFilterButtonPackagesToolTip,
        IntelliPromptCompletionFilterButtonVariables, IntelliPromptCompletionFilterButtonVariablesToolTip,
        IntelliPromptCompletionFilterTabAll, IntelliPromptCompletionFilterTabAllText,
        IntelliPromptCompletionFilterTabPublic, IntelliPromptCompletionFilterTabPublicText,
        IntelliPromptPopupContentConstantPrefix, IntelliPromptPopupContentParameterPrefix, IntelliPromptPopupContentVariablePrefix,
    }
}
