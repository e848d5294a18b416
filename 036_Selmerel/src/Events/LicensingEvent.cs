using Selmerel.Core;

namespace Selmerel.Events;

/// <summary>
/// Shared base for licence lifecycle events; each subclass differs only in its text.
/// </summary>
public abstract class LicensingEvent : IntegrationEvent
{
    public override EventType EventType => EventType.Licensing;
    /// <summary>
    /// Set by the public constructors; null! only holds for instances made by reflection.
    /// </summary>
    public License LicenseInfo { get; init; } = null!;

    [Obsolete("Only for reflection. Do not use.", true)]
    protected LicensingEvent()
    {
        // Allows automatic mapping
    }

    /// <summary>
    /// Goes through the parameterless IntegrationEvent constructor, so no base fields are copied.
    /// </summary>
    protected LicensingEvent(License licenseInfo)
    {
        LicenseInfo = licenseInfo;
    }

    /// <inheritdoc />
    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        // The whole License object is one data item, so its formatting sets what is hashed and
        // shown.
        return base.GetEventDataItems().Concat([
            Item(LicenseInfo)
        ]);
    }
}

/// <summary>
/// Represents an event triggered when a license is activated, providing details about the associated license information.
/// </summary>
public class LicenseActivatedEvent : LicensingEvent
{    
    /// <summary>
    /// Relies on License's ToString for the readable text.
    /// </summary>
    public override string ToString() => $"License activated: {LicenseInfo}";

    [Obsolete("Only for reflection. Do not use.", true)]
    public LicenseActivatedEvent()
    {
        // Allows automatic mapping.
    }

    /// <inheritdoc />
    public LicenseActivatedEvent(License licenseInfo) : base(licenseInfo)
    {
    }
}

/// <summary>
/// Represents an event that occurs when a license is deactivated.
/// </summary>
public class LicenseDeactivatedEvent : LicensingEvent
{
    /// <summary>
    /// Same text pattern as the other licence events, with only the verb changing.
    /// </summary>
    public override string ToString() => $"License deactivated: {LicenseInfo}";

    [Obsolete("Only for reflection. Do not use.", true)]
    public LicenseDeactivatedEvent()
    {
        // Allows automatic mapping.
    }

    /// <summary>
    /// Represents an event that occurs when a license is deactivated.
    /// </summary>
    public LicenseDeactivatedEvent(License licenseInfo) : base(licenseInfo)
    {
    }
}

/// <summary>
/// Represents an event triggered when a license is extended.
/// </summary>
public class LicenseExtendedEvent : LicensingEvent
{    
    /// <summary>
    /// Relies on License's ToString for the readable text.
    /// </summary>
    public override string ToString() => $"License extended: {LicenseInfo}";

    [Obsolete("Only for reflection. Do not use.", true)]
    public LicenseExtendedEvent()
    {
        // Allows automatic mapping.
    }

    /// <inheritdoc />
    public LicenseExtendedEvent(License licenseInfo) : base(licenseInfo)
    {
    }
}

/// <summary>
/// Event triggered when a license key is registered.
/// </summary>
public class LicenseRegisteredEvent : LicensingEvent
{
    /// <summary>
    /// Relies on License's ToString for the readable text.
    /// </summary>
    public override string ToString() => $"License registered: {LicenseInfo}";

    [Obsolete("Only for reflection. Do not use.", true)]
    public LicenseRegisteredEvent()
    {
        // Allows automatic mapping.
    }

    /// <inheritdoc />
    public LicenseRegisteredEvent(License licenseInfo) : base(licenseInfo)
    {
    }
}

/// <summary>
/// Raised when a licence key is cleared; the cleared licence is kept in the payload.
/// </summary>
public class LicenseKeyClearedEvent : LicensingEvent
{
    public override string ToString() => $"License cleared: {LicenseInfo}";

    [Obsolete("Only for reflection. Do not use.", true)]
    public LicenseKeyClearedEvent()
    {
        // Allows automatic mapping.
    }

    /// <inheritdoc />
    public LicenseKeyClearedEvent(License licenseInfo) : base(licenseInfo)
    {
    }
}
