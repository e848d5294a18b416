/*
 * Layout page state: whether it can refresh, and whether its layout needs rebuilding.
 */
namespace Selmerel.Transfer.Wizards;

internal interface ILayoutPage
{
    bool CanRefresh { get; }

    bool IsLayoutBuildNeeded { get; set; }
}
