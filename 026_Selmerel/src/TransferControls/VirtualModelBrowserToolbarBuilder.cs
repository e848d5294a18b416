/*
 * Fills the virtual model browser toolbar with its view commands, each bound to the browser
 * control given at construction. BuildBrowserToolBar adds links for the ShowEntitiesOnly,
 * GroupByAlphabetical, GroupByType, ExpandAll and CollapseAll commands in that order, and only the
 * GroupByAlphabetical link starts a new group. CreateBrowserLink creates each command type through
 * reflection, so each type passed must have a parameterless constructor and derive from
 * DataModelBrowserCommandBase, or the call throws.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls.Common;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.TransferControls
{
    public class VirtualModelBrowserToolbarBuilder : DatamodelBrowserToolbarBuilder
    {
        /// <summary>
        /// Kept here so that every command this builder creates gets this same browser control as
        /// its ContextControl.
        /// </summary>
        private readonly ModelBrowserBaseControlWPF _control;
        public VirtualModelBrowserToolbarBuilder(ModelBrowserBaseControlWPF control) : base(control)
        {
            _control = control;
        }

        public override void BuildBrowserToolBar(ISelmerelToolBar toolBar)
        {
            ISelmerelBarManager barManager = toolBar.BarManager;

            toolBar.CommandLinks.Add(CreateBrowserLink(typeof(VirtualModelBrowserShowEntitiesOnly), barManager));
            toolBar.CommandLinks.Add(CreateBrowserLink(typeof(VirtualModelBrowserGroupByAlphabetical), barManager, true));
            toolBar.CommandLinks.Add(CreateBrowserLink(typeof(VirtualModelBrowserGroupByType), barManager));
            toolBar.CommandLinks.Add(CreateBrowserLink(typeof(VirtualModelBrowserExpandAll), barManager));
            toolBar.CommandLinks.Add(CreateBrowserLink(typeof(VirtualModelBrowserCollapseAll), barManager));
        }

        protected override ISelmerelBarCommandLink CreateBrowserLink(Type commandClass, ISelmerelBarManager barManager, bool isGroup = false)
        {
            var command = (DataModelBrowserCommandBase)Activator.CreateInstance(commandClass);
            command.ContextControl = _control;
            var result = MakePopupMenuLink(command, barManager);
            // The group flag marks where a separator-style group begins in the toolbar.
            result.BeginAGroup = isGroup;
            return result;
        }
    }
}
