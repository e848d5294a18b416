/*
 * Chain that is set up through Initialize.
 */
namespace Selmerel.Transfer
{
    internal interface IFlowChain
    {
        void Initialize();
    }
}
