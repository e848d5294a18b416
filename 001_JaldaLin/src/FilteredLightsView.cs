/*
 * Contracts for a refreshable lights view that hosts filter bar layouts, and for a selectable
 * filter item holding an int.
 */
namespace JaldaLin
{
    public interface IFilteredLightsView
    {
        void RefreshLights();

        void AddLightsFilterBarLayout(View view);
        void RemoveLightsFilterBarLayout(View view);
    }
    
    public interface IFilterItem
    {
        int Value { get; }
        bool Selected { get; set; }
    }
}
