namespace Selmerel.Core;

/// <summary>
/// Indicates the object or instance has methods used to determine if the instance is dirty, or unsaved
/// because the default methods for determining if an object is dirty are more and more inadequate
/// </summary>
public interface IManagesOwnDirtyFlag
{
    /// <summary>
    /// Reset the dirty flag for the object
    /// </summary>
    void ResetDirtyFlag();
    /// <summary>
    /// Calculates whether flag should be marked as dirty or not
    /// </summary>
    /// <returns>
    /// True if the object is dirty (not saved); otherwise, false.
    /// </returns>
    bool CheckIfDirty();
}
