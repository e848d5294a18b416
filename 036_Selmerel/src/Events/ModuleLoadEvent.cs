/*
 * Describes the loading of a module. ModuleLoadEvent holds the name, load origin and optional
 * assembly details and lists them as event data. InternalModuleLoadEvent fills those details from
 * a reflected Assembly, and ExternalModuleLoadEvent records only a name and origin. All of them
 * report the ModuleLoad event type under the Integration category.
 */
using System.Reflection;

namespace Selmerel.Events;

/// <summary>
/// Base type for module load events.
/// </summary>
public abstract class ModuleLoadEvent : IntegrationEvent
{
    public string ModuleName { get; init; } = null!;
    public string? LoadedFrom { get; set; }
    public string? Location { get; init; }
    public bool? IsDynamic { get; set; }
    public string? EntryPoint { get; set; }
    public string[]? ReferencedAssemblies { get; set; }
    
    public override EventType EventType => EventType.ModuleLoad;

    /// <summary>
    /// Only a getter is overridden here, so reading Verbosity on these events yields Debug whatever
    /// value the inherited setter was given.
    /// </summary>
    public override EventVerbosity Verbosity => EventVerbosity.Debug;

    [Obsolete("Only for reflection. Do not use.", true)]
    protected ModuleLoadEvent()
    {
        // Allows automatic mapping.
    }

    protected ModuleLoadEvent(string moduleName, string loadedFrom)
    {
        ModuleName = moduleName;
        LoadedFrom = loadedFrom;
    }

    protected ModuleLoadEvent(ModuleLoadEvent baseEvent) : base(baseEvent)
    {
        ModuleName = baseEvent.ModuleName;
        LoadedFrom = baseEvent.LoadedFrom;
        Location = baseEvent.Location;
        IsDynamic = baseEvent.IsDynamic;
        EntryPoint = baseEvent.EntryPoint;
        ReferencedAssemblies = baseEvent.ReferencedAssemblies;
    }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(ModuleName),
            Item(LoadedFrom),
            Item(Location),
            Item(IsDynamic),
            Item(EntryPoint),
            Item(ReferencedAssemblies)
        ]);
    }
}

/// <summary>
/// Base type for internal module loaded events.
/// </summary>
public abstract class InternalModuleLoadEvent : ModuleLoadEvent
{
    [Obsolete("Only for reflection. Do not use.", true)]
    protected InternalModuleLoadEvent()
    {
        // Allows automatic mapping.
    }

    protected InternalModuleLoadEvent(string moduleName, string loadedFrom) : base(moduleName, loadedFrom)
    {
    }

    /// <summary>
    /// An assembly without a name yields an empty module name. The extra details are set after the
    /// chained constructor has stored name and origin, and ReferencedAssemblies holds simple names
    /// only.
    /// </summary>
    protected InternalModuleLoadEvent(Assembly assembly, string loadedFrom) : this(assembly.GetName().Name ?? string.Empty, loadedFrom)
    {
        Location = assembly.Location;
        IsDynamic = assembly.IsDynamic;
        EntryPoint = assembly.EntryPoint?.Name;
        ReferencedAssemblies = assembly.GetReferencedAssemblies().Select(a => a.Name).ToArray()!;
    }
}

/// <summary>
/// Represents an event for loading an external module.
/// </summary>
public class ExternalModuleLoadEvent(string moduleName, string loadedFrom) : ModuleLoadEvent(moduleName, loadedFrom);
