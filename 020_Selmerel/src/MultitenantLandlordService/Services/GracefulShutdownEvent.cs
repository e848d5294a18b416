/*
 * Clean-up operation event whose description comes from its constructor.
 */
namespace MultitenantLandlordService.Services;

public class GracefulShutdownEvent(string description) : CleanUpOperationEvent(description);
