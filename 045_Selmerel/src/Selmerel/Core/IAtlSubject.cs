/*
 * Subject contract for IAtlObserver instances: register, unregister and notify them.
 */
namespace Selmerel.Core
{
    public interface IAtlSubject
    {
        void Register(IAtlObserver observer);

        void Unregister(IAtlObserver observer);

        void Notify();
    }
}
