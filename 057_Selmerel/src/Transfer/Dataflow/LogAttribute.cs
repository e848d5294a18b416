namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Tells whether the operations of a class are written to the log.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class LogAttribute : Attribute
    {
        public LogAttribute(bool isLogged)
        {
            IsLogged = isLogged;
        }

        public bool IsLogged { get; }
    }
}
