// Stand-in for the CSOM base types (ClientObject, ClientObjectCollection<T>, ClientResult<T>), written from the
// product's calls: objects belong to a ClientContext and queue their operations on it.
using System.Collections;

namespace Microsoft.SharePoint.Client
{
    /// <summary>An object on the site; its properties are filled when a load of it has been executed.</summary>
    public abstract class ClientObject
    {
        protected ClientObject(ClientContext context)
        {
            Context = context;
        }

        public ClientContext Context { get; }

        /// <summary>Queues a delete of this object for the next ExecuteQuery.</summary>
        public virtual void DeleteObject() => Context.Queue("Delete " + GetType().Name);

        private protected void Queue(string action) => Context.Queue(action + " " + GetType().Name);
    }

    /// <summary>A collection of site objects; holds the items the last executed load returned.</summary>
    public abstract class ClientObjectCollection<T> : ClientObject, IEnumerable<T> where T : ClientObject
    {
        private protected readonly List<T> Items = new List<T>();

        protected ClientObjectCollection(ClientContext context) : base(context)
        {
        }

        public int Count => Items.Count;

        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A value that the server returns; set once the query that asked for it has been executed.</summary>
    public class ClientResult<T>
    {
        public T Value { get; internal set; }
    }
}
