/*
 * Names the two UI toolkit families a factory can target.
 */
namespace Selmerel.UserInterface.Enums
{
    public enum UiFactoryType
    {
        QuaneniaWinForms,
        Wpf
    }
}
