/*
 * Declares one interface with a Start method and another with an Execute method.
 */
namespace Selmerel.Transfer
{
    public interface IFlaskInitiator
    {
        void Start();
    }

    public interface IFlaskExecutor
    {
        void Execute();
    }
}
