namespace Selmerel.Transfer
{
    /// <summary>
    /// A predictive step that can be marked as the champion model of its document.
    /// </summary>
    public interface ISupportsChampionModel
    {
        bool IsChampionModel { get; set; }
    }
}
