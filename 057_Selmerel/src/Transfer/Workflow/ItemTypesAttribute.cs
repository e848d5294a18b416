namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Marks a class whose instances are kept as items of the file server.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ItemTypesAttribute : Attribute
    {
    }
}
