namespace Selmerel.Core
{
    ///<summary>
    /// A placeholder class whose constants help ensure consistency with tags and versions
    /// used throughout the code.
    /// </summary>
    public struct BulkInsertConfigDeclarations
    {
        ///<summary>The one and only supported schema version for the application.</summary>
        public const string SchemaVersion = "";
    }
}
