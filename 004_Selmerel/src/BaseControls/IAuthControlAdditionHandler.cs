/*
 * Contract with one parameterless method, ProcessOnControlAddition, that returns nothing.
 */
namespace Selmerel.BaseControls
{
    public interface IAuthControlAdditionHandler
    {
        void ProcessOnControlAddition();
    }
}
