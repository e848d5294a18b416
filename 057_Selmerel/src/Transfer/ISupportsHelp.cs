/*
 * Shows help for the implementer on request.
 */
namespace Selmerel.Transfer
{
    public interface ISupportsHelp
    {
        void ShowHelp();
    }
}
