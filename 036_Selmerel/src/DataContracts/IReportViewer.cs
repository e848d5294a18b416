/*
 * Contract for displaying a report chosen by a string identifier.
 */
namespace Selmerel.DataContracts
{
    public interface IReportViewer
    {
        void ShowReport(string identifier);
    }
}
