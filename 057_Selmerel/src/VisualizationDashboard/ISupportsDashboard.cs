/*
 * Contract for a dashboard host with grid width and height, a scale factor, a deployed flag and a
 * card list, plus add, remove, move and resize operations that take an optional index or a
 * reference card.
 */
namespace Selmerel.VisualizationDashboard
{
    public interface ISupportsDashboard
    {
        int GridWidth { get; set; }
        int GridHeight { get; set; }
        double ScaleFactor { get; set; }
        bool IsDeployedDashboard { get; set; }
        CardList Cards { get; set; }
        void AddCard(CardBase card, int? index);
        void RemoveCard(CardBase card, int? index);
        void MoveCard(CardBase card, CardBase before);
        void ResizeCard(CardBase card, CardBase before);
    }
}
