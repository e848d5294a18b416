/// <summary>
/// Lets an item report whether it is expandable and fill itself.
/// </summary>
public interface ISupportsConditionalFill
{
    bool IsExpandable { get; }
    void Fill();
}
