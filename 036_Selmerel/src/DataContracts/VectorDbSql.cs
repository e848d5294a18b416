/*
 * PostgreSQL statements that check for and install the vector and uuid-ossp extensions.
 */
namespace Selmerel.DataContracts;

public static class VectorDbSql
{
    /// <summary>
    /// Returns a single boolean that is true only when both extensions are found, so one missing
    /// extension gives false.
    /// </summary>
    public const string CheckRequiredExtensionsExist = """

                                                       SELECT COUNT(*) = 2
                                                       FROM   pg_extension
                                                       WHERE  extname IN ('vector', 'uuid-ossp');
                                                   """;

    /// <summary>
    /// IF NOT EXISTS lets this run again without error, and both extensions go into the public
    /// schema. uuid-ossp is quoted because of its hyphen.
    /// </summary>
    public const string CreateRequiredExtensions = """

                                                     CREATE EXTENSION IF NOT EXISTS vector SCHEMA public;
                                                     CREATE EXTENSION IF NOT EXISTS "uuid-ossp" SCHEMA public;
                                                   """;
}
