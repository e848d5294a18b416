/*
 * Contract for an object exposing a settable bar manager.
 */
using Selmerel.UserInterface.Interfaces;
#nullable enable

namespace Selmerel.UserInterface.Interfaces
{
    public interface IHasBarManager
    {
        ISelmerelBarManager BarManager { get; set; }
    }
}
