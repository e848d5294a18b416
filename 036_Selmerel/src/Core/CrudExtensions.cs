/*
 * Derives the HTTP method and a readable description for each CRUD operation type.
 */
namespace Selmerel.Core
{
    public static class CrudExtensions
    {
        public static RestMethod ToRestMethod(this CrudOperationType type)
        {
            switch (type)
            {
                // Both read operations map to GET, and any type not listed also falls back to GET.
                case CrudOperationType.GetAll:
                case CrudOperationType.GetById:
                    return RestMethod.Get;
                case CrudOperationType.Post:
                    return RestMethod.Post;
                case CrudOperationType.PutById:
                    return RestMethod.Put;
                case CrudOperationType.DeleteById:
                    return RestMethod.Delete;
                default:
                    return RestMethod.Get;
            }
        }

        public static string GetRequestDescription(this CrudOperationType type, Table table, TableColumn key)
        {
            // Falls back to ActionName when the table has no Name.
            var tableName = table.Name ?? table.ActionName;

            // For example, GetById on table "Order" with key "Id" gives "Find a Order by Id". The
            // key is dereferenced only in the by-id cases, and unknown types give an empty string.
            return type switch
            {
                CrudOperationType.GetAll   => "Find All " + tableName,
                CrudOperationType.Post     => "Create a new " + tableName,
                CrudOperationType.GetById  => "Find a " + tableName + " by " + key.Name,
                CrudOperationType.PutById  => "Update an existing " + tableName + " by " + key.Name,
                CrudOperationType.DeleteById => "Delete an existing " + tableName.PascalCaseWithSpace() + " by " + key.Name,
                _                          => string.Empty
            };
        }
    }
}
