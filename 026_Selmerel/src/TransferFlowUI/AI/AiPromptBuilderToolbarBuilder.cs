/*
 * Fills toolbar command collections for the prompt builder browser. Each command is created by
 * reflection from its type and given the browser instance held here. That instance is what the
 * commands later call in Perform. One method adds the refresh link and another adds the add and
 * delete test case links.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.AI;

public class AiPromptBuilderToolbarBuilder : ToolBarBuilderBase
{
    /// <summary>
    /// The browser handed to every command created in CreatePromptBuilderBrowserCommand.
    /// </summary>
    public PromptTreeBrowser PromptBuilderBrowser;
  
    public AiPromptBuilderToolbarBuilder(PromptTreeBrowser browser)
    {
        PromptBuilderBrowser = browser;
    }

    public void AddPromptBuilderBrowserToolbarCommands(ISelmerelBarCommandLinkCollection commandLinks)
    {
        AddLink(commandLinks,
            CreatePromptBuilderBrowserCommand(typeof(AiPromptBuilderBrowserCommandRefresh)));
    }

    public void AddPromptBuilderBrowserToolbarTestCaseCommands(ISelmerelBarCommandLinkCollection commandLinks)
    {
        AddLink(commandLinks,
            CreatePromptBuilderBrowserCommand(typeof(AiPromptBuilderCommandAddTestCase)));
        AddLink(commandLinks,
            CreatePromptBuilderBrowserCommand(typeof(AiPromptBuilderCommandDeleteTestCase)));
    }

    private AiTemplateCommandBase CreatePromptBuilderCommand(Type commandType)
    {
        var command = Activator.CreateInstance(commandType) as AiTemplateCommandBase;
        return command;
    }

    /// <summary>
    /// The type needs a public parameterless constructor and must derive from
    /// AiPromptBuilderBrowserCommandBase; otherwise the cast yields null and the next line throws a
    /// NullReferenceException.
    /// </summary>
    private AiPromptBuilderBrowserCommandBase CreatePromptBuilderBrowserCommand(Type commandType)
    {
        var command = Activator.CreateInstance(commandType) as AiPromptBuilderBrowserCommandBase;
        command.PromptBuilderBrowser = PromptBuilderBrowser;
        return command;
    }
}
