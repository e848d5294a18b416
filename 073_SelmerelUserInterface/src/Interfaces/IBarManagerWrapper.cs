/*
 * Contract for an object exposing a settable wrapped bar manager.
 */
namespace Selmerel.UserInterface.Interfaces
{
    public interface IBarManagerWrapper
    {
        ISelmerelBarManager Wrapper { get; set; }
    }
}
