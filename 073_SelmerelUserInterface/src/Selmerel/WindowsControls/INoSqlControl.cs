namespace Selmerel.WindowsControls
{
    public interface INoSqlControl
    {
        void TestConnection();
    }

    /// <summary>
    /// Values are explicit, so the numbers stay fixed if members are reordered.
    /// </summary>
    public enum CompileStatus 
    { 
        Compiled = 0,
        NotCompiled = 1
    }
}
