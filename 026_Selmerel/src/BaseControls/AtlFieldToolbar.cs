/*
 * Builds the right-click popup menus for grid fields in the Atl data-preparation UI.
 * BuildPopupMenu is the entry point: it picks a single-field or multiple-field menu from the
 * selected count. Each menu gets direct command links plus nested popup buttons (move, modify,
 * change case, cleanse), and cleanse in turn nests the remove and replace-nulls buttons. Every
 * call creates new command controls and buttons. Each popup button takes its Enabled state from
 * its first sub-command, and finished menus are added to IdeManager.BarManager.PopupMenus.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl.GridCommands;
using Selmerel.TransferFlowUI.Atl.Toolbar;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlModifyCommandControls;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.CleanseDatasetAtlCommandControls;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.CleanseDatasetAtlCommandControls.AtlReplaceNullsCommands;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.CleanseDatasetAtlCommandControls.RemoveAtlCommands;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls;
/// <summary>
/// Toolbar builder whose methods assemble field context menus; AddLink and MakeLink are called here
/// without being defined in this class.
/// </summary>
public class AtlFieldToolbar:ToolBarBuilderBase
{
  
    /// <summary>
    /// Groups the select-column and remove-column controls under one popup button, linking them
    /// with the two-argument AddLink rather than the command/flag pairs used elsewhere.
    /// </summary>
    private ToolBarPopupButtonCommand BuildSelectCommandToolBarButton()
    {
        var selectCommand =
            new ToolBarPopupButtonCommand("SingleCommand", Selmerel.Localization.Localizable.Commands.AtlSelectColumns.MenuItemText)
            {
                Image = GetResizedImageFromIconManager(Selmerel.Localization.Localizable.Images.DataPrepSelectColumn)
            };

        var subCommand = new List<AtlToolbarCommandBase>()
        {
            new AtlSelectColumnCommandControl(),
            new AtlRemoveColumnCommandControl()
        };

        subCommand.ForEach(item =>
        {
            AddLink(selectCommand.DefaultCommandLinks, item);
        });

        // Only the first sub-command decides the button's state: if select-column is disabled, the
        // whole button is disabled even when remove-column is enabled.
        selectCommand.Enabled = subCommand.First().Enabled;
        return selectCommand;
    }

    private ToolBarPopupButtonCommand BuildCleanseCommandToolBarButton()
    {
       
        var cleanseCommand = new ToolBarPopupButtonCommand("CleanseCommand",
                Selmerel.Localization.Localizable.Commands.AtlCleanseDataset.MenuItemText)
        {
            Image =  GetResizedImageFromIconManager(Selmerel.Localization.Localizable.Images.DataprepCleanseDataset),
            
            ToolTipText = Selmerel.Localization.Localizable.Commands.AtlCleanseDataset.TooltipText
        };
        
        
        // The bool in each pair is passed to AddLink as its third argument; every entry in this
        // class sets it to false.
        var subCommands = new List<KeyValuePair<AtlToolbarCommandBase,bool>>()
        {
            new (new AtlCommandFindAndReplaceControl(),false)
        };

        // Remove and Replace-nulls are built as complete popup buttons and then turned into links,
        // which makes them submenus inside Cleanse.
        var toolbars = new List<KeyValuePair<ISelmerelBarCommandLink,bool>>()
        {
            new (BuildRemoveAtlCommandControlToolBarButton().CreateCommandLink(),false),
            new (BuildReplaceNullsAtlCommandControlToolBarButton().CreateCommandLink(),false)
        };
        
        // The submenu links are added before Find-and-replace, so they come ahead of it in the
        // button's link list.
        AddToolbarsAsLinksToButton(toolbars,cleanseCommand);
        AddCommandsAsLinksToButton(subCommands,cleanseCommand);
        
        // Enabled follows only the Find-and-replace control, not the nested Remove or
        // Replace-nulls buttons.
        cleanseCommand.Enabled = subCommands.First().Key.Enabled;
        return cleanseCommand;
    }
    
    /// <summary>
    /// Popup for replacing nulls with either a numeric or a string value; its image is looked up by
    /// a literal icon name rather than a localized image key.
    /// </summary>
    private ToolBarPopupButtonCommand BuildReplaceNullsAtlCommandControlToolBarButton()
    {
        var cleanseCommand = new ToolBarPopupButtonCommand("CleanseCommand",
                Selmerel.Localization.Localizable.Commands.AtlReplaceNulls.MenuItemText)
        {
            Image = GetResizedImageFromIconManager("DP_ReplaceNull"),
            ToolTipText = Selmerel.Localization.Localizable.Commands.AtlCleanseDataset.TooltipText
        };
        
        var subCommands = new List<KeyValuePair<AtlToolbarCommandBase,bool>>()
        {
            new (new AtlCommandControlReplaceNumericsControl(),false),
            new (new AtlCommandControlReplaceStringControl(),false)
        };

        AddCommandsAsLinksToButton(subCommands,cleanseCommand);
        
        // The numeric-replace control is first, so its Enabled value sets the state of the whole
        // button.
        cleanseCommand.Enabled = subCommands.First().Key.Enabled;
        return cleanseCommand;
    }
    /// <summary>
    /// Popup listing the eight removal operations; it is shown only as a submenu of Cleanse.
    /// </summary>
    private ToolBarPopupButtonCommand BuildRemoveAtlCommandControlToolBarButton()
    {

        var cleanseCommand = new ToolBarPopupButtonCommand("RemoveCommand",
                Selmerel.Localization.Localizable.Commands.AtlRemove.MenuItemText)
        {
            Image = GetResizedImageFromIconManager("DP_RemoveModern"),
            ToolTipText = Selmerel.Localization.Localizable.Commands.AtlRemove.TooltipText
        };
        
        var subCommands = new List<KeyValuePair<AtlToolbarCommandBase,bool>>()
        {
            new (new AtlCommandControlRemoveCharactersControl(),false),
            new (new AtlCommandControlRemoveDigitsControl(),false),
            new (new AtlCommandControlRemoveDuplicateWhiteSpacesControl(),false),
            new (new AtlCommandControlRemoveLettersCommandControlControl(),false),
            new (new AtlCommandControlRemovePunctuationControl(),false),
            new (new AtlCommandControlRemoveTabsAndLineBreaksControl(),false),
            new (new AtlCommandControlRemoveWhiteSpacesControl(),false),
            new (new AtlCommandControlRemoveTraiLeadControl(),false)
        };
        
        AddCommandsAsLinksToButton(subCommands,cleanseCommand);
        
        // Enabled comes from the remove-characters control, the first of the eight.
        cleanseCommand.Enabled = subCommands.First().Key.Enabled;
        return cleanseCommand;

    }

    /// <summary>
    /// Popup offering lower, upper and title case conversion, with lower case as the first entry
    /// and so the one that sets Enabled.
    /// </summary>
    private ToolBarPopupButtonCommand BuildChangeCaseCommandToolBarButton()
    {
        var cleanseCommand = new ToolBarPopupButtonCommand("CleanseCommand",
                Selmerel.Localization.Localizable.Commands.AtlChangeCase.MenuItemText)
        {
            Image = GetResizedImageFromIconManager(Selmerel.Localization.Localizable.Images.DataPrepChangeCase),
          
            ToolTipText = Selmerel.Localization.Localizable.Commands.AtlCleanseDataset.TooltipText
            
        };
        
        var subCommands = new List<KeyValuePair<AtlToolbarCommandBase,bool>>()
        {
            new (new AtlCommandControlChangeCaseLowerControl(),false),
            new (new AtlCommandControlChangeCaseUpperControl(),false),
            new (new AtlCommandControlChangeCaseTitleControl(),false)
        };
        
        AddCommandsAsLinksToButton(subCommands,cleanseCommand);
        
        cleanseCommand.Enabled = subCommands.First().Key.Enabled;
        return cleanseCommand;    
    }

    /// <summary>
    /// Unlike the other buttons, this one is built from a command control (AtlMoveCommandControl)
    /// instead of an id, text and image.
    /// </summary>
    private ToolBarPopupButtonCommand BuildMoveCommandToolBarButton()
    {
       var moveCommand =
                new ToolBarPopupButtonCommand(new AtlMoveCommandControl());
            
       // Seven move variants: to start, to end, to an index, left or right displacement, and
       // before or after another column.
       var subCommands = new List<KeyValuePair<AtlToolbarCommandBase,bool>>()
       {
           new (new AtlMoveToStartCommandControl(),false),
           new (new AtlMoveToEndCommandControl(),false),
           new (new AtlMoveToIndexCommandControl(),false),
           new (new AtlMoveToLeftDisplacementControl(),false),
           new (new AtlMoveToRightDisplacementControl(),false),
           new (new AtlMoveBeforeCommandControl(),false),
           new (new AtlMoveAfterCommandControl(),false),
       };
       
       AddCommandsAsLinksToButton(subCommands,moveCommand);
       
       moveCommand.Enabled = subCommands.First().Key.Enabled;
        return moveCommand; 
    }

    /// <summary>
    /// Modify popup, also built from a command control, offering value, data type and header
    /// changes; the value control sets Enabled.
    /// </summary>
    private ToolBarPopupButtonCommand BuildModifyCommandToolBarButton()
    {
        var moveCommand =
            new ToolBarPopupButtonCommand(new  ModifyColumnAtlCommandControl());
        
        var subCommands = new List<KeyValuePair<AtlToolbarCommandBase,bool>>()
        {
            new (new AtlModifyValueCommandControl(),false),
            new (new AtlModifyDataTypeCommandControl(),false),
            new (new AtlModifyHeaderCommandControl(),false),
        };
        
        AddCommandsAsLinksToButton(subCommands,moveCommand);
        
        moveCommand.Enabled = subCommands.First().Key.Enabled;
        return moveCommand; 
        
    }
    
    /// <summary>
    /// Entry point. count is the number of selected fields: 0 returns null, 1 or less gives the
    /// single-field menu, and anything above 1 gives the multiple-field menu.
    /// </summary>
    public PopupMenuBase BuildPopupMenu(int count)
    {
        if (count == 0)
            return null;

        var contextMenu= BuildMenuDependingOnCount(count);

        // A null from the builder is passed straight back to the caller without being added to the
        // bar manager.
        if (contextMenu == null) 
            return null;

        IdeManager.BarManager.PopupMenus.Add(contextMenu);

        return contextMenu;
    }

    /// <summary>
    /// Single-field menu. The final order is Move, Modify, these seven commands, then Change case
    /// and Cleanse.
    /// </summary>
    private PopupMenuBase BuildFieldMenu()
    {
        var fieldMenu = BuildPopupMenuBase();

        List<AtlToolbarCommandBase> subCommand = new()
        {
            new RenameColumnAtlCommandControl(),
            new AtlSelectColumnCommandControl(),
            new AtlRemoveColumnCommandControl(),
            new AtlSortCommandControl(),
            new Selmerel.Dataprep.AtlCommandControlSplitField(),
            new Selmerel.Dataprep.AtlDistinctFieldCommandControl(),
            new Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlValidateDatasetAtlCommandControl()
        };
        
        BuildCommandsWithToolBarInBarManager(subCommand,fieldMenu);

        return fieldMenu;

    }
    /// <summary>
    /// Multiple-field menu: concatenate, sort, distinct, select and remove, followed by Change case
    /// and Cleanse, with no Move or Modify buttons.
    /// </summary>
    private PopupMenuBase BuildMultipleFieldMenu()
        {
            var fieldMenu = BuildPopupMenuBase();
            
            List<AtlToolbarCommandBase> subCommand = new()
            {
                new Selmerel.Dataprep.AtlCommandControlConcatenateColumns(),
                new AtlSortCommandControl(),
                new Selmerel.Dataprep.AtlDistinctFieldCommandControl(),
                new AtlSelectColumnCommandControl(),
                new AtlRemoveColumnCommandControl()
            };
            
            BuildCommandsWithToolBarInBarManagerForMultipleFields(subCommand,fieldMenu);

            return fieldMenu;

        }

    /// <summary>
    /// Puts the Move and Modify buttons first, then the shared command list, then registers the
    /// menu with the bar manager.
    /// </summary>
    private void BuildCommandsWithToolBarInBarManager(List<AtlToolbarCommandBase> subCommands,
        ISelmerelPopupMenu menu)
    {
        menu.CommandLinks.Add(BuildMoveCommandToolBarButton().CreateCommandLink());
        menu.CommandLinks.Add(BuildModifyCommandToolBarButton().CreateCommandLink());
        
        AddCommandLinksToMenu(subCommands, menu);

        IdeManager.BarManager.PopupMenus.Add(menu);
    }

    /// <summary>
    /// Appends each command as a plain link, then the Change case and Cleanse buttons, so these two
    /// always come last in both menu kinds.
    /// </summary>
    private void AddCommandLinksToMenu(List<AtlToolbarCommandBase> subCommands, ISelmerelPopupMenu menu)
    {
        foreach (var command in subCommands)
        {
            menu.CommandLinks.Add(CreateTreeCommand(command));
        }

        menu.CommandLinks.Add(BuildChangeCaseCommandToolBarButton().CreateCommandLink());
        menu.CommandLinks.Add(BuildCleanseCommandToolBarButton().CreateCommandLink());
    }
    /// <summary>
    /// Same as the single-field path but without Move and Modify.
    /// </summary>
    private void BuildCommandsWithToolBarInBarManagerForMultipleFields(List<AtlToolbarCommandBase> subCommands,ISelmerelPopupMenu menu)
    {
        AddCommandLinksToMenu(subCommands,menu);

        IdeManager.BarManager.PopupMenus.Add(menu);
    }

    /// <summary>
    /// Every toolbar icon is scaled to 20 by 20 so the images in the menus share one size.
    /// </summary>
    private static ImageSource GetResizedImageFromIconManager(string imageName)
    {
        return IconManager.ResizeImage(IconManager.GetImage(imageName),20,20);
    }
    /// <summary>
    /// Wraps MakeLink and sets the group-separator flag; its only caller uses the default false.
    /// </summary>
    private static ISelmerelBarCommandLink CreateTreeCommand(ICommand command, bool beginAGroup = false)
    {
        var commandLink = MakeLink(command);
        commandLink.BeginAGroup = beginAGroup;
        return commandLink;
    }
    
    /// <summary>
    /// Negative counts also fall into the &lt;= 1 arm; for example count 1 gives BuildFieldMenu and
    /// count 3 gives BuildMultipleFieldMenu.
    /// </summary>
    private PopupMenuBase? BuildMenuDependingOnCount(int count)
    {
        return count switch
        {
            <= 1 => BuildFieldMenu(),
            _ => BuildMultipleFieldMenu()
        };
    }

    /// <summary>
    /// Both menu kinds are created under the same name, "FieldPopupMenu", and bound to IdeManager.
    /// </summary>
    private static PopupMenuBase BuildPopupMenuBase()
    {
        return PopupMenuBase.CreateInstance("FieldPopupMenu", IdeManager);
    }

    /// <summary>
    /// Adds each command under the button's default links, passing each pair's bool on to AddLink.
    /// </summary>
    private void AddCommandsAsLinksToButton(List<KeyValuePair<AtlToolbarCommandBase,bool>> dictCommandsWithBeginAGroup, IHasDefaultCommandLinks command)
    {
        foreach (var subCommand in dictCommandsWithBeginAGroup)
        {
            AddLink(command.DefaultCommandLinks, subCommand.Key, subCommand.Value);
        }
    }

    /// <summary>
    /// Same loop as AddCommandsAsLinksToButton but for ready-made links, which is how one popup
    /// button is nested inside another.
    /// </summary>
    private void AddToolbarsAsLinksToButton(List<KeyValuePair<ISelmerelBarCommandLink,bool>> dictCommandsWithBeginAGroup, IHasDefaultCommandLinks command)
    {
        foreach (var subCommand in dictCommandsWithBeginAGroup)
        {
            AddLink(command.DefaultCommandLinks, subCommand.Key, subCommand.Value);
        }
    }


}
