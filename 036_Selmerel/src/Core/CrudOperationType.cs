/*
 * Six CRUD operation kinds, with GetAll at 0 as the default.
 */
namespace Selmerel.Core
{
    public enum CrudOperationType
    {
        GetAll,
        GetById,
        Post,
        PutById,
        DeleteById,
        Upsert
    }
}
