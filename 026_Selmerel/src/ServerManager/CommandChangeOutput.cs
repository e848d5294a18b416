/*
 * Combo box command that lists output categories and switches the output control to the chosen
 * one. Each CategoryAdded event adds that category and selects it, and a selection change passes
 * the selected item to MakeActive on the output control.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.ServerManager
{
    public class CommandChangeOutput : UiBarComboBoxCommand
    {
        public CommandChangeOutput(BackgroundTaskOutputControlWpf outputControl)
            : base(Strings.Output, Strings.ChangeOutput, Commands.ProgramOutputCategory.MenuItemText)
        {
            OutputControl = outputControl;
            Style = SelmerelBarComboBoxCommandStyle.Normal;
            ToolTipEnabled = true;
            ToolTipText = Commands.ProgramOutputCategory.TooltipText;
            // Subscribing here means only categories added after construction reach the list.
            outputControl.CategoryAdded += OutputControl_CategoryAdded;
            Width = 400;
            SelectedIndexChanged += CommandChangeOutput_SelectedIndexChanged;
        }

        public BackgroundTaskOutputControlWpf OutputControl { get; set; }

        void CommandChangeOutput_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The item is cast with as, so a non-string item becomes null and null is passed to
            // MakeActive.
            var category = ((Selmerel.UserInterface.Interfaces.Commands.ISelmerelBarComboBoxCommand)sender).SelectedItem as string;
            OutputControl.MakeActive(category);
        }

        private void OutputControl_CategoryAdded(object sender, OutputEventArgs e)
        {
            Add(e.Category);
            SelectedItem = e.Category;
        }
    }
}
