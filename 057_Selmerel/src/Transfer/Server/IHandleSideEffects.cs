/*
 * Internal contract with one parameterless method to handle side effects.
 */
namespace Selmerel.Transfer.Server;

internal interface IHandleSideEffects
{
    void HandleSideEffects();
}
