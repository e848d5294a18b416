/*
 * Keeps one pop-up window per ATL command category, each listing the wizard commands of that
 * category. PopUpWindowMapper is a fixed table from a category's localized menu text to its
 * commands. BuildMenuItemsWindow turns that table into windows once, and GetMenuItemsWindow later
 * hands those windows out by the same text. Windows are therefore created up front and shared by
 * every caller asking for the same category, instead of being made per request.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlJoinControlsCommand;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlLookUpControlsCommand;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlModifyCommandControls;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlUnionControlsCommand;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.CleanseDatasetAtlCommandControls;
using Selmerel.Dataprep;
using Selmerel.TransferFlowUI.Atl.GridCommands;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.TransferFlowUI.Atl.Toolbar
{
    public static class AtlToolBarPopupWindowFormProvider
    {
        /// <summary>
        /// Keys are the localized MenuItemText values read when the type is first used, and a
        /// lookup matches only the exact same string, with no trimming. Command instances are
        /// created once here and shared by the windows built from them. If two localized texts were
        /// equal, the initializer's Add would throw and the class would fail to initialize.
        /// </summary>
        private static Dictionary<string, List<ICommand>> PopUpWindowMapper { get; } = new()
        {
                {
                    Localizable.Commands.AtlOrganize.MenuItemText, new List<ICommand>
                    {
                        new AddColumnAtlCommandControl(),
                        new ModifyColumnAtlCommandControl(),
                        new AtlMoveCommandControl(),
                        new RenameColumnAtlCommandControl(),
                        new AtlSelectColumnCommandControl(),
                        new AtlSortCommandControl(),
                        new AtlCommandControlSplitField(),
                        new AtlCommandControlConcatenateColumns(),
                        new AtlRemoveColumnCommandControl()
                    }
                },
                {
                    Localizable.Commands.AtlDefine.MenuItemText, new List<ICommand>
                    {
                        new VariableAtlCommandControl(),
                    }
                },
                {
                    Localizable.Commands.AtlValidate.MenuItemText, new List<ICommand>
                    {
                        new AtlValidateDatasetAtlCommandControl(),
                    }
                },
                {
                    Localizable.Commands.AtlTransform.MenuItemText, new List<ICommand>
                    {
                        new RouteDatasetAtlCommandWizard(),
                        new AggregateColumnAtlCommandControl(),
                        new FilterFieldAtlCommandControl(),
                        new AtlDistinctFieldCommandControl(),
                        new AtlCommandStackDataset(),
                        new AtlCommandUnstackDataset()
                    }
                },
                {
                    Localizable.Commands.AtlRead.MenuItemText, new List<ICommand>
                    {
                        new ReadFromSourceAtlControlCommand(),
                        new ReadFromFileCommandControl(),
                        new ReadFromTableAtlControlCommand(),
                        new ReadFromSqlQueryControlCommand(),
                        new UseDatasetAtlCommandControl()
                    }
                },
                {
                    Localizable.Commands.AtlUnion.MenuItemText, new List<ICommand>
                    {
                        new AtlUnionFromDataset(),
                        new AtlUnionFromFile(),
                        new AtlUnionFromSource(),
                        new AtlUnionFromTable()
                    }
                },
                {
                    Localizable.Commands.AtlWrite.MenuItemText, new List<ICommand>
                    {
                        new CommandWriteAtlCommandExcelControl(),
                        new CommandWriteAtlCommandDelimitedControl(),
                        new CommandWriteAtlCommandRecordLevelLogControl(),
                    }
                },
                {
                    Localizable.Commands.AtlLookUp.MenuItemText, new List<ICommand>
                    {
                        new AtlLookUpFromFile(),
                        new AtlLookUpFromSource(),
                        new AtlLookUpFromTable(),
                    }
                },
                {
                    Localizable.Commands.AtlJoin.MenuItemText, new List<ICommand>
                    {
                        new AtlJoinFromDataset(),
                        new AtlJoinFromFile(),
                        new AtlJoinFromSource(),
                        new AtlJoinFromTable(),
                    }
                },
                {
                    Localizable.Commands.AtlCleanseDataset.MenuItemText, new List<ICommand>()
                    {
                        new AtlCommandRemoveControl(),
                        new AtlCommandReplaceNullsControl(),
                        new AtlCommandFindAndReplaceControl(),
                        new AtlCommandComputeAllControl(),
                        new AtlCommandChangeCaseControl()
                    }
                }
        };


        /// <summary>
        /// Starts empty, and its emptiness is the only sign that the windows have not yet been
        /// built.
        /// </summary>
        private static ConcurrentDictionary<string, AtlToolbarPopupWindowFormWPF> PopUpWindowFormMapper { get; set; } = new ();


        public static void BuildMenuItemsWindow()
        {
            // A map that is already filled is kept, so later calls reuse the first set of windows.
            if (!PopUpWindowFormMapper.IsEmpty)
            {
                return;
            }
            // A local dictionary is filled and assigned at the end, so readers see either the old
            // empty map or the complete one, never a half-built one.
            var selmerelFunctionsWindow = new ConcurrentDictionary<string, AtlToolbarPopupWindowFormWPF>();
            foreach (var (key, value) in PopUpWindowMapper)
            {
                // Each window receives the category's list object directly from the static table.
                var itemsWindow = new AtlToolbarPopupWindowFormWPF(value);
                selmerelFunctionsWindow[key] = itemsWindow;
            }

            PopUpWindowFormMapper = selmerelFunctionsWindow;
        }

        public static AtlToolbarPopupWindowFormWPF GetMenuItemsWindow(string key)
        {
            // A null or empty key gets a new empty window. It is built on every such call and
            // never cached.
            if (string.IsNullOrEmpty(key))
                return new AtlToolbarPopupWindowFormWPF(new List<ICommand>());

            // An unknown key, or a lookup before BuildMenuItemsWindow has run, leaves window null,
            // and null is returned.
            PopUpWindowFormMapper.TryGetValue(key, out AtlToolbarPopupWindowFormWPF window);
            return window;
        }
    }
}
