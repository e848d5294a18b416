/// <summary>
/// Enumerates three filter comparisons: equality, containment and non-containment.
/// </summary>
public enum FilterType
{
    Equals,
    Contains,
    DoesNotContain
}
