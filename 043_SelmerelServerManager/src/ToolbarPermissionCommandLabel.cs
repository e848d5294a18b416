/*
 * Text-only toolbar label in the Resources group for the permission filter, built entirely by the
 * base constructor with -1 as its last argument.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;

namespace Selmerel.ServerManager
{
    public class ToolbarPermissionCommandLabel : ToolBarLabelCommand
    {
        public ToolbarPermissionCommandLabel() : base("Resources", Localizable.Strings.PermissionFilter,
            Localizable.Menu.Permission, -1)
        {
        }
    }
}
