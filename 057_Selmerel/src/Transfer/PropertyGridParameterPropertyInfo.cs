/*
 * Extends the parameter property wrapper with what a property grid needs: a readable
 * backslash-separated label, display order, inheritance level, visibility, enablement, item lists
 * and allowed file types. Its own GetParameterProperties hides the base one. It walks the same
 * type hierarchy and containers and also follows the target object into each container, so item
 * lists can be read from live instances.
 */
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class PropertyGridParameterPropertyInfo : ParameterPropertyInfo
{
    public const char Separator = '\\';
    public const char RequiredIndicator = '*';

    /// <summary>
    /// The cast holds because this class's static factory methods only ever pass
    /// PropertyGridParameterPropertyInfo parents.
    /// </summary>
    protected override PropertyGridParameterPropertyInfo ParentInfo => (PropertyGridParameterPropertyInfo)base.ParentInfo;

    /// <summary>
    /// Order adds the container's order to the property's own attribute order, so Order 3 inside a
    /// container with Order 100 becomes 103.
    /// </summary>
    private PropertyGridParameterPropertyInfo(PropertyInfo info, ParameterPropertyInfo parentInfo, int hierarchyLevel,
        int containerOrder = default)
        : base(info, parentInfo)
    {
        (HierarchyLevel, Order) = (hierarchyLevel,
            (info.GetCustomAttribute<ParameterizeAttribute>()?.Order ?? default) + containerOrder);
    }

    public IEnumerable ItemsSource { get; set; }
    public bool IsExpanded { get; init; }
    public int Order { get; }
    public int HierarchyLevel { get; set; }
    public bool Enabled { get; set; } = true;
    public bool Visible { get; set; } = true;
    public FileType[] FileTypesAllowed { get; set; } = [FileType.All];

    /// <summary>
    /// Computed once and cached in _label. Container entries get their attribute's ParameterLabel
    /// through the init setter, and when that is null the getter builds the label. For example, a
    /// required ServerName in category Connection under container Source gives
    /// Source\Connection\Server Name*.
    /// </summary>
    public string HumanLabel
    {
        get
        {
            if (_label != null)
            {
                return _label;
            }

            var attribute = Info.GetCustomAttribute<ParameterizeAttribute>();
            var label = Humanize(attribute?.ParameterLabel ?? Info.Name);

            if (!string.IsNullOrEmpty(Category))
            {
                label = $"{Category}{Separator}{label}";
            }

            if (ParentInfo is { IsNoLabel: false })
            {
                label = $"{ParentInfo.HumanLabel}{Separator}{label}";
            }

            if (Required)
            {
                label += RequiredIndicator;
            }

            return _label = label;
        }
        private init => _label = value;
    }

    public string Description =>
        Info.GetCustomAttribute<ParameterizeAttribute>()?.Description ?? string.Empty;

    private bool Required => Info.GetCustomAttribute<ParameterizeAttribute>()?.Required ?? false;

    /// <summary>
    /// Inserts a space only between a lower-case letter and the upper-case letter after it:
    /// ServerName becomes Server Name, while URLPath stays unchanged.
    /// </summary>
    private static string Humanize(string str) =>
        Regex.Replace(str, "([a-z])([A-Z])", "$1 $2");

    public static IEnumerable<PropertyGridParameterPropertyInfo> GetParameterProperties(object target, Type type,
        PropertyGridParameterPropertyInfo parent = null, int containerOrder = default)
    {
        var properties = GetPropertiesByHierarchy(type);
        var sortedProperties = properties
            .Where(item => item.Value.Count > 0)
            .OrderBy(item => item.Key);

        foreach (var (hierarchy, propertyInfos) in sortedProperties)
        {
            foreach (var pi in propertyInfos)
            {
                var attribute = pi.GetCustomAttribute<ParameterizeAttribute>(false);

                if (attribute != null)
                {
                    var ppi = new PropertyGridParameterPropertyInfo(pi, parent, hierarchy, containerOrder)
                    {
                        Visible = attribute.Visible
                    };

                    if (attribute.ItemsSourceMember != null)
                    {
                        // ItemsSource is read from another property of the same type, named by the
                        // attribute, on the current target.
                        ppi.ItemsSource = type.GetProperty(attribute.ItemsSourceMember)?.GetValue(target) as IEnumerable;
                    }

                    if (attribute is ParameterizeFilePathAttribute filePathAttribute)
                    {
                        ppi.FileTypesAllowed = filePathAttribute.FileTypesAllowed;
                    }

                    yield return ppi;
                }
            }
        }

        // The target follows each container's value so that nested ItemsSource lookups see the
        // container instance, and a null target stays null. The container's Order is passed down
        // as the order offset.
        var containers = GetParameterContainerProperties(type, parent)
            .SelectMany(container => GetParameterProperties(target is null ? null : container.Info.GetValue(target),
                container.Info.PropertyType, container,
                container.Order));

        foreach (var item in containers)
        {
            yield return item;
        }
    }

    public static IEnumerable<PropertyGridParameterPropertyInfo> GetParameterContainerProperties(Type type,
        PropertyGridParameterPropertyInfo parent = null)
    {
        var properties = GetPropertiesByHierarchy(type);
        var sortedProperties = properties
            .Where(item => item.Value.Count > 0)
            .OrderBy(item => item.Key);

        foreach (var (hierarchy, propertyInfos) in sortedProperties)
        {
            foreach (var pi in propertyInfos)
            {
                var attribute = pi.GetCustomAttribute<ParameterContainerAttribute>();
                if (attribute != null)
                {
                    // HierarchyLevel here is the container's own inheritance depth, and its
                    // attribute Order becomes the containerOrder passed to the constructor.
                    yield return new PropertyGridParameterPropertyInfo(pi, parent, hierarchy, attribute.Order)
                    {
                        HumanLabel = attribute.ParameterLabel,
                        IsExpanded = attribute.IsExpanded
                    };
                }
            }
        }
    }
}
