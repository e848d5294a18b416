namespace Selmerel.Transfer
{
    /// <summary>
    /// Labels of properties that several steps expose as parameters under the same name.
    /// </summary>
    public static class ParameterizableProperties
    {
        public const string DatabaseConnection = "DatabaseConnection";
        public const string SqlStatement = "SqlStatement";
    }
}
