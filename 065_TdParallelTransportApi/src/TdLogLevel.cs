/*
 * Log levels in rising order, from Off at 0 to High at 3.
 */
namespace TdParallelTransportApi {
    public enum TdLogLevel {
        Off = 0,
        Low,
        Medium,
        High
    }
}
