/*
 * Status values of a report model creation run, from running to its possible outcomes.
 */
namespace Selmerel.TransferFlowUI.TextReport.AutoLayoutAI
{
    public enum ReportModelCreationResponse
    {
        Running, Cancelled, Success, Failed, Erroneous
    }
}
