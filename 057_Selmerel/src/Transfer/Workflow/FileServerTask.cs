namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// A task file kept on the file server; workflow tasks derive from it.
    /// </summary>
    public class FileServerTask
    {
    }
}
