/*
 * Carries a settable data model operations context.
 */
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    public interface IContainsDataModelOperationContext
    {
        DataModelOperationsContextBase DataModelContext { get; set; }
    }
}
