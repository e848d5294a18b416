/*
 * Popup command that can show or hide a drop-down arrow.
 */
namespace Selmerel.UserInterface.Interfaces.Commands;

public interface ISelmerelBarPopupButtonCommand : ISelmerelBarPopupCommand
{
    bool ShowDropDownArrow { get; set; }
}
