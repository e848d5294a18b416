namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Tells whether a document type saves its child objects with itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PersistChildrenAttribute : Attribute
    {
        public PersistChildrenAttribute(bool persistChildren)
        {
            PersistChildren = persistChildren;
        }

        public bool PersistChildren { get; }
    }
}
