/*
 * Observer contract with a file path and a callback for type-checker updates.
 */
namespace Selmerel.Core
{
    public interface IAtlObserver
    {
        string FilePath { get; }
        
        void TypeCheckerUpdated();
    }
}
