/*
 * Toolbar and menu commands for the prompt builder browser. The abstract base exposes the browser,
 * its tree and the selected tree node. Each subclass sets its descriptor and icon in the
 * constructor, and its Perform either calls the browser or edits the test cases of the current
 * window's AI template document. PromptBuilderBrowser must be assigned before Perform runs,
 * because the browser-based commands and SelectedNode read it without a null check.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows;

namespace Selmerel.TransferFlowUI.AI;

public abstract class AiPromptBuilderBrowserCommandBase : AiPromptBuilderCommandBase
{
    /// <summary>
    /// Must be assigned before use, because PromptBuilderTree and SelectedNode dereference it
    /// directly.
    /// </summary>
    public PromptTreeBrowser PromptBuilderBrowser { get; set; }
    public AiPromptBuilderTree PromptBuilderTree => PromptBuilderBrowser.PromptBuilderTree;

    /// <summary>
    /// Null when nothing is selected or when the selected node is not an AiTreeNodeViewModel.
    /// </summary>
    public AiTreeNodeViewModel SelectedNode => PromptBuilderTree.SelectedNode as AiTreeNodeViewModel;

    public AiPromptBuilderBrowserCommandBase()
    {
        Category = "PromptBuilder";
    }
}

public class AiPromptBuilderBrowserCommandRefresh : AiPromptBuilderBrowserCommandBase
{
    public AiPromptBuilderBrowserCommandRefresh()
    {
        Descriptor = Localizable.Commands.AiPromptBuilderCommandRefresh;
        var image = IconManager.GetImage(Localizable.Images.Refresh16);
        MenuImage = ToolbarImage = image;
    }

    protected override void Perform()
    {
        PromptBuilderBrowser.RefreshBrowser();
    }
}

public class AiPromptBuilderBrowserCommandGenerateTemplate : AiPromptBuilderBrowserCommandBase
{
    public AiPromptBuilderBrowserCommandGenerateTemplate()
    {
        Descriptor = Localizable.Commands.AiPromptBuilderBrowserCommandGenerateTemplate;
        var image = IconManager.GetImage(Localizable.Images.Run16);
        MenuImage = ToolbarImage = image;
    }

    protected override void Perform()
    {
        PromptBuilderBrowser.GeneratePromptTemplate();
    }
}

public class AiPromptBuilderCommandAddTestCase : AiPromptBuilderBrowserCommandBase
{
    public AiPromptBuilderCommandAddTestCase()
    {
        Category = "PromptBuilder";
        Descriptor = Localizable.Commands.ApiBrowserCommandGenerateTestCase;
        var image = IconManager.GetImage(Localizable.Images.AiFlowTestCasesIcon, ImageMode.MultiColor);
        ToolbarImage = MenuImage = image;
    }

    protected override void Perform()
    {
        // Collects the existing test names so the new test gets a name that does not collide; the
        // chain yields null when there is no AI template window or document.
        var allNames = CurrentWindow?.AiTemplateDocument?.GetTests().Select(test => test.Name).ToList();
        // A null list gives a null name, so the whitespace check below skips the add when no
        // document is open.
        var newName = allNames?.GetUniqueName("Test Case");
        if (!string.IsNullOrWhiteSpace(newName))
        {
            CurrentWindow?.AiTemplateDocument?.AddTest(newName, null, null);
        }
    }
}

public class AiPromptBuilderCommandDeleteTestCase : AiPromptBuilderBrowserCommandBase
{
    public AiPromptBuilderCommandDeleteTestCase()
    {
        Category = "PromptBuilder";
        Descriptor = Localizable.Commands.ApiBrowserCommandGenerateTestCase;
        var image = IconManager.GetImage(Localizable.Images.Delete);
        ToolbarImage = MenuImage = image;
    }

    protected override void Perform()
    {
        // Only test case nodes can be deleted; with no selection or any other node type the
        // command does nothing.
        if (SelectedNode is not AiTestCaseTreeNodeViewModel testcaseNode) return;

        // The test is removed by its name, taken from the selected node's TestCaseInfo.
        CurrentWindow?.AiTemplateDocument?.RemoveTest(testcaseNode.TestCaseInfo.Name);
    }
}
