/*
 * Lets a menu button expose its bar command and re-read its enabled state from it.
 */
using Selmerel.UserInterface.Interfaces.Commands;
namespace Selmerel.UserInterface.WPFWrappers.BarControls;

public interface IMenuButton
{
    ISelmerelBarCommand UiCommand { get; set; }
    void SetEnabled();
}
