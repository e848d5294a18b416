/*
 * A layout page that also holds a default mode for building layouts.
 */
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.Wizards;

internal interface IDestinationLayoutPage : ILayoutPage
{
    LayoutBuildingDefaultMode LayoutBuildingDefaultMode { get; set; }
}
