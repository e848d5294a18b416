/*
 * Query-string entry with the key/value shape of PostmanParam and no members of its own.
 */
namespace Selmerel.Core
{
    public class PostmanQueryParams : PostmanParam
    {
    }
}
