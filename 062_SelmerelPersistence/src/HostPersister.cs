/*
 * ObjectPersister for IPersistable classes that also keeps the server component host given at
 * construction for derived classes.
 */
using Selmerel.Core;

namespace Selmerel.Persistence
{
    public class HostPersister<T> : ObjectPersister<T> where T : class, IPersistable
    {
        protected HostPersister(IServerComponentHost host, string objectName, string cpObjectName)
            : base(objectName, cpObjectName)
        {
            Host = host;
        }

        protected IServerComponentHost Host { get; }
    }
}
