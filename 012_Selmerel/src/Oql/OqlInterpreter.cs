using Selmerel.Core;

namespace Selmerel.Oql
{
    /// <summary>
    /// OQL Interpreter
    /// </summary>
    public class OqlInterpreter
    {
        public DataProviderType DatabaseType;

        public string SchemaName;

        public OqlInterpreter(DataProviderType databaseType, string schemaName)
        {
            SchemaName = schemaName;
            DatabaseType = databaseType;
        }

        /// <summary>
        /// Compile OQL text
        /// </summary>
        /// <param name="oqlText">Oql text</param>
        public void Compile(string oqlText)
        {
            // Construction of the DOM does the parsing, so compiling only needs to build it and
            // let any OqlException surface.
            new OqlDom(oqlText, SchemaName, DatabaseType);
        }

        /// <summary>
        /// Generate SQL for the specified OQL
        /// </summary>
        /// <param name="oqlText">OQL text</param>
        /// <returns>SQL statement</returns>
        public string GetSql(string oqlText)
        {
            // Each call parses the text again; nothing is cached between calls.
            var dom = new OqlDom(oqlText, SchemaName, DatabaseType);
            return dom.SQLStatement;
        }
    }
}
