/*
 * Kinds of lookup source file; Unknown is first, so it is the default.
 */
namespace Selmerel.Transfer.Dataflow
{
    public enum LookupFileType
    {
        Unknown,
        Excel,
        Delimited,
        LookupFile,
        ScriptFile
    }
}
