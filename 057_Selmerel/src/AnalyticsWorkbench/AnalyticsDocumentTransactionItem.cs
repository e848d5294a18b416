/*
 * Holds one side of a document transaction. BuildDescription picks a label in priority order: Name
 * first, then the card's name, then the fixed text "Properties Change" when item data is present,
 * and "Options" when none of these is set.
 */
using Selmerel.Transfer;
using Selmerel.VisualizationDashboard;

namespace Selmerel.AnalyticsWorkbench
{
    public class AnalyticsDocumentTransactionItem
    {
        public DashboardView View { get; set; }
        public string Name { get; set; }
        public int? Index { get; set; }
        public CardBase Card { get; set; }
        public FlowItemDataBase ItemData { get; set; }
        public BaseLayout Layout { get; set; }
        public string Query { get; set; }

        public string BuildDescription()
        {
            if (Name != null)
            {
                return Name;
            }

            if (Card?.Name != null)
            {
                return Card.Name;
            }

            if (ItemData != null)
            {
                return "Properties Change";
            }

            return "Options";
        }
    }
}
