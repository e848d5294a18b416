/*
 * Exposes a settable WriteToUniqueFiles switch on implementing components.
 */
namespace Selmerel.Transfer.Dataflow
{
    public interface IWriteToUniqueFiles
    {
        bool WriteToUniqueFiles { get; set; }
    }
}
