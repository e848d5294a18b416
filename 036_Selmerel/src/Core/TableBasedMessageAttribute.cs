namespace Selmerel.Core
{
    /// <summary>
    /// Marks a persistable table whose rows also carry a message for the user, naming the column that
    /// holds the message text (e.g. the error of a failed deployment).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableBasedMessageAttribute : Attribute
    {
        public TableBasedMessageAttribute(string messageColumnName)
        {
            MessageColumnName = messageColumnName;
        }

        public string MessageColumnName { get; }
    }
}
