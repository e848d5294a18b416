/*
 * Builds the dataflow diagram's popup menu and toolbar, and fills context-menu command lists for
 * the selected document. BuildDataflowMenu and BuildToolbar each start from the base builder's
 * result and then append command links. Some links appear only when the current license package is
 * QA or experimental, or when debug or instrumentation flags are on. The Add*Commands methods
 * append container commands to a list the caller supplies. They pick entries by the type of
 * IdeManager.SelectedDocument and keep only templates the current package licenses.
 * ActionWriteTemplates is the one piece of instance state, and only AddActionWriteCommands reads
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.WrapperContainers;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DataflowToolbarBuilder : DiagramToolbarBuilder
{
    protected override string PopupCategory
    {
        get { return "Dataflow"; }
    }

    protected override string PopupText
    {
        get { return Localizable.Strings.Dataflow; }
    }
    /// <summary>
    /// Write-destination template names. AddActionWriteCommands keeps only the licensed ones and
    /// preserves this order, so this order is the order of the "write to" submenu.
    /// </summary>
    private readonly List<string> ActionWriteTemplates = new()
                                                         {
                                                             "DatabaseDest",
                                                             "DelimitedDest",
                                                             "FixedDest",
                                                             "ExcelDest",
                                                             "ParquetDest",
                                                             "Log",
                                                             "ExcelReport",
                                                             "JsonDestination",
                                                         };

    /// <summary>
    /// Starts from the base menu for the given file type and appends shared links, then links tied
    /// to the file type. With the default Df, "Dataflow.RunDataflow" is added. RealtimeDataflowFile
    /// goes to AddRealtimeCommands. Any other file type gets only the shared links.
    /// </summary>
    public ToolBarPopupButtonCommand BuildDataflowMenu(FileType fileTypes = FileType.Df)
    {
        ToolBarPopupButtonCommand command = BuildMenu(fileTypes);

        var links = command.DefaultCommandLinks;
        AddLink(links, typeof(FlowCommandDiagramAutoFitAll));

        // The table-creation command is offered only to QA or experimental license packages.
        if (JaldaLinContext.Client.LicenseManager
                        .CurrentPackage.IsQaOrExperimental)
        {
            AddLink(links, typeof(FlowCommandCreateTablesForAllDbActions));
        }

        AddLink(links, typeof(FlowCommandUseOrthogonalLinks), true);
        AddLink(links, typeof(FlowCommandDiagramShowMessages));
        AddLink(links, typeof(FlowCommandDiagramSafeMode));

        // The overview command is offered in the menu only under QA, debug or instrumentation; the
        // toolbar below adds it with no such check.
        if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
        {
            AddLink(links, typeof(FlowCommandDiagramShowOverview));
        }
            
        if (JaldaLinContext.IsDebug)
        {
            AddLink(links, typeof(FlowCommandProcessTreeNodeQuery), true);
        }

        // The switch handles only these two file types and has no default branch, so other types
        // add nothing here.
        switch (fileTypes)
        {
            case FileType.RealtimeDataflowFile:
                AddRealtimeCommands(links);
                break;
            case FileType.Df:
                AddDataflowCommands(links);
                break;
        }

        return command;
    }

    private void AddDataflowCommands(ISelmerelBarCommandLinkCollection links)
    {
        AddLink(links, "Dataflow.RunDataflow", true);
    }

    private void AddRealtimeCommands( ISelmerelBarCommandLinkCollection links)
    {
    }

    /// <summary>
    /// The base toolbar is built first and these links are appended after it. Some overloads get
    /// the bar manager, and the expand and collapse commands also get the diagram they act on.
    /// </summary>
    public override void BuildToolbar(ISelmerelToolBar toolBar, DiagramViewBaseWPF diagram)
    {
        base.BuildToolbar(toolBar, diagram);

        var barManager = toolBar.BarManager;
        var links = toolBar.CommandLinks;
        AddLink(links, typeof(FlowCommandDiagramAutoFitAll), true, barManager);
        AddLink(toolBar.CommandLinks, typeof(DiagramCommandExpandAll), barManager, diagram);
        AddLink(toolBar.CommandLinks, typeof(DiagramCommandCollapseAll), barManager, diagram);

        // This block and the one at 114 test the same license condition, so the table-creation and
        // deploy-graph buttons appear or disappear together.
        if (JaldaLinContext.Client.LicenseManager
                        .CurrentPackage.IsQaOrExperimental)
        {
            AddLink(links, typeof(FlowCommandCreateTablesForAllDbActions), true, barManager);
        }

        AddLink(links, typeof(FlowCommandUseOrthogonalLinks), true, barManager);
        AddLink(links, typeof(FlowCommandDiagramShowMessages), barManager);
        AddLink(links, typeof(FlowCommandDiagramSafeMode));
        AddLink(links, typeof(FlowCommandDiagramShowOverview));

        if (JaldaLinContext.Client.LicenseManager
                        .CurrentPackage.IsQaOrExperimental)
        {
            AddLink(links, typeof(FlowCommandDeployGraph), true);
        }
        
        AddLink(links, typeof(DataflowCommandAddAIMap));
    }

    /// <summary>
    /// Adds the licensed Add Action Transform commands (sort, filter, distinct, join, expression, etc.).
    /// </summary>
    public void AddAddActionTransformCommands(List<ICommand> commands, IFlowTreeNode node)
    {
        // Data-model virtual documents get no transform submenu at all, and the command list is
        // left unchanged.
        if (IdeManager.SelectedDocument is DocumentWindowDataModelVirtualWpf)
        {
            return;
        }
        // Both workflow window types get a reduced submenu that offers only Expression and Switch;
        // every other document gets the full dataflow list.
        bool notOnDataflow = IdeManager.SelectedDocument is DocumentWindowWorkflowWpf or DocumentWindowWorkflow2Wpf;
        if (notOnDataflow)
        {
            var actionTransformOnWorkflow = new FlowCommandGeneralContainer(Localizable.Commands.FlowCommandAddActionTransform);

            var menuTemplatesOnWorkflow = new List<string>()
            {
                "Expression",
                "Switch"
            };
            
            // Each template is added only if licensed. The container is added even when no
            // template is licensed, leaving an empty submenu.
            foreach (var actionInDataflow in menuTemplatesOnWorkflow)
            {
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed(actionInDataflow))
                {
                    actionTransformOnWorkflow.SubCommands.Add(new FlowCommandAddActionObjectNode(node, actionInDataflow));
                }
            }
            commands.Add(actionTransformOnWorkflow);
        }
        // Add Action Transform
        else
        {
            var actionTransform = new FlowCommandGeneralContainer(Localizable.Commands.FlowCommandAddActionTransform);

            // The order of this list is the order of the submenu items; unlicensed entries are
            // skipped without changing the relative order.
            var menuTemplates = new List<string>()
            {
                "Sort",
                "Filter",
                "Distinct",
                "Route",
                "Join",
                "Aggregate",
                "Expression",
                "ApplyToAll",
                "Passthru",
                "Normalize",
                "Denormalize",
                "Switch",
                "Passthru2",
            };

            foreach (var actionInDataflow in menuTemplates)
            {
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed(actionInDataflow))
                {
                    actionTransform.SubCommands.Add(new FlowCommandAddActionObjectNode(node, actionInDataflow));
                }
            }
            commands.Add(actionTransform);
        }
    }

    /// <summary>
    /// Adds a "write to" submenu with one entry per licensed template from ActionWriteTemplates.
    /// Data-model virtual documents return early with nothing added; in every other case the
    /// container is added, even when empty.
    /// </summary>
    public void AddActionWriteCommands(List<ICommand> commands, IFlowTreeNode node)
    {
        if (IdeManager.SelectedDocument is DocumentWindowDataModelVirtualWpf)
        {
            return;
        }

        var write = new FlowCommandGeneralContainer(Localizable.Commands.FlowCommandAddActionWriteTo);

        // The local function captures write. Any exception while constructing a command is
        // swallowed, so that template is left out and the remaining templates are still added.
        void AddCommand(IFlowTreeNode node, string templateName)
        {
            try
            {
                write.SubCommands.Add(new FlowCommandAddActionObjectNode(node, templateName));
            }
            catch { }
        }

        // Where is lazy, so each license check runs as the foreach reaches that template.
        var templates = ActionWriteTemplates.Where(template => JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed(template));
        foreach (string template in templates)
        {
            AddCommand(node, template);
        }

        commands.Add(write);
    }

    /// <summary>
    /// Builds the element-level actions submenu. It works only when the selected document is a
    /// DocumentWindowDataflowBaseWpf; the as-cast yields null for any other window, and the method
    /// returns without adding anything.
    /// </summary>
    public void AddActionsForElementCommands(List<ICommand> commands, IFlowTreeNode node)
    {
        var dataflow = (IdeManager.SelectedDocument as DocumentWindowDataflowBaseWpf)?.DataflowDocument;  

        if (dataflow == null)
        {
            return;
        }

        var actions = new FlowCommandGeneralContainer(Localizable.Commands.FlowCommandAddActionTransform);
        
        // The function catalogue comes from the interpreter of a FlowDocumentContext built around
        // this dataflow. It feeds both the recent list and the category submenus.
        var functions = new FlowDocumentContext(dataflow, "AddActionsForElementCommands").Document.Interpreter.Functions;

        // Resulting order: the recent submenu, then Expression, ApplyToAll, Switch and Sort, then
        // one submenu per function category.
        var recent = BuildRecent(node, functions);
        actions.SubCommands.Add(recent);
        actions.SubCommands.Add(new FlowCommandAddActionElementNode(node, "Expression"));
        actions.SubCommands.Add(new FlowCommandAddActionElementNode(node, "ApplyToAll"));
        actions.SubCommands.Add(new FlowCommandAddActionElementNode(node, "Switch"));
        actions.SubCommands.Add(new FlowCommandAddSortOnAction(node, "Sort"));

        // Categories are sorted by the default string ordering and functions by Name within each
        // category. For example, categories "Text" and "Date" appear as Date, then Text.
        foreach (var category in functions.GetCategoryList().OrderBy(item => item))
        {
            var categoryCommand = new FlowCommandGeneralContainer(new LocalizableCommand { MenuItemText = category, TooltipText = category });
            var functionList = functions.GetFunctionSubsetForCategory(category);
            
            foreach (IMetaFunction function in functionList.OrderBy(item => item.Name))
            {
                categoryCommand.SubCommands.Add(new FlowCommandAddFunctionAction(node, function));
            }
            actions.SubCommands.Add(categoryCommand);
        }

        commands.Add(actions);
    }

    /// <summary>
    /// Reads the user's "FunctionMru" list and resolves each display name through
    /// GetFunctionByDisplay. Names that no longer resolve come back null and are dropped. The
    /// remaining functions keep the list's order.
    /// </summary>
    private static ICommand BuildRecent(IFlowTreeNode node, IFunctionList functions)
    {
        var recent = new FlowCommandGeneralContainer(Localizable.Commands.FlowCommandAddActionRecent);

        var mruList = JaldaLinContext.Client.UserContext.GetListForDisplay("FunctionMru")
                                      .Select(item => functions.GetFunctionByDisplay(item.Name))
                                      .Where(func => func != null);
        foreach (var function in mruList)
        {
            recent.SubCommands.Add(new FlowCommandAddFunctionAction(node, function));
        }
        return recent;
    }

    /// <summary>
    /// Groups toolbox task templates into category containers inside commands. It runs only when
    /// the selected persistable window's CurrentInstance implements ISupportsToolbox. Deprecated
    /// templates and those hidden from the toolbox are excluded, and the rest are taken in
    /// Description order.
    /// </summary>
    public void AddDocumentObjectCommands(List<ICommand> commands, Point docPoint)
    {
        if ((IdeManager.SelectedDocument as DocumentWindowPersistableBaseWPF)?.CurrentInstance is not ISupportsToolbox flow)
        {
            return;
        }
      
        foreach (var taskTemplate in FlowTemplateLoader.Instance.GetTasks(flow).OrderBy(i => i.Description).
                                       Where(taskTemplate => !taskTemplate.IsDeprecated && taskTemplate.ShowInToolbox))    
        {
            // The search covers the whole commands list, so a FlowCommandGeneralContainerDiagram
            // with the same caption that is already in the list is reused. For example, templates
            // A ("Files"), B ("Db") and C ("Files") give Files [A, C] then Db [B]. Containers
            // follow the order in which their category first appears.
            var category = commands.Where(c => c is FlowCommandGeneralContainerDiagram &&
                                        c.Descriptor.MenuItemText == taskTemplate.Category).
                                   FirstOrDefault();
            if (category == null)
            {
                category = new FlowCommandGeneralContainerDiagram(new LocalizableCommand
                                                                  {
                                                                      MenuItemText = taskTemplate.Category,
                                                                      TooltipText = taskTemplate.Category,
                                                                  });
                commands.Add(category);
            }
            // Each command carries docPoint, the diagram position passed in by the caller.
            category.SubCommands.Add(new FlowCommandAddActionObject(taskTemplate.Name, docPoint));
        }
    }
}
