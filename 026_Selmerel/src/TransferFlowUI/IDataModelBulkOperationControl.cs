/*
 * Contract for a control that raises ApplyClicked and returns a bulk operation strategy.
 */
using System;


namespace Selmerel.TransferFlowUI
{
    public interface IDataModelBulkOperationControl
    {
        event EventHandler ApplyClicked; 

        IDataModelBulkOperationStrategy GetBulkOperation();

    }
}
