/*
 * Returns the executer with logs when the item's EnableLogging is set, and the one without logs
 * otherwise.
 */
namespace Selmerel.DataTransfer.REST;

public static class RestRequestExecuterFactory
{
    public static RestRequestExecuterBase GetInstance(RestApiContext apiContext, DataflowItemDataRestOpenApi itemData)
    {
        if (!itemData.EnableLogging)
        {
            return new RequestExecuterWithoutLogs(apiContext);
        }

        return new RequestExecuterWithLogs(apiContext);
    }
}
