/*
 * Declares the contract for a side panel in the analytics workbench: it holds an
 * AnalyticsDocument, is shown with SetAndShow, and reports which of four panel kinds it currently
 * displays. Three kinds carry an EnumDescription text for display; PreAnalyticsTesting carries one
 * too.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.AnalyticsWorkbench
{
    public interface IAnalyticsSideViewControl
    {
        public AnalyticsDocument Document { get; set; }
        void SetAndShow();

        public AnalyticsSideViewType CurrentAnalyticsSideViewType { get; }

        public enum AnalyticsSideViewType
        {
            [EnumDescription("Diagnostics")]
            PreAnalyticsTesting,

            [EnumDescription("Model Properties")]
            Model,
            [EnumDescription("Plot Properties")]
            Visualization,

            [EnumDescription("Field Properties")]
            Field
        }
    }
}
