/*
 * Checks REST parameters against supplied values. The base wraps a parameter list; the derived
 * handler walks Fields, looks up each field's parameter by name and reports required or URL
 * parameters that have neither a non-empty Value nor, when CheckMapped is on, a mapping in Mapped.
 */
namespace Selmerel.Core;

public class RestParametersHandler
{
    protected readonly RestParameterPropertiesList Parameters;

    public RestParametersHandler(RestParameterPropertiesList parameters)
    {
        Parameters = parameters;
    }

    public bool AnyRequiredParmeters()
    {
        return Parameters.Any(i => i.IsRequired);
    }
}

public class RestDefautlParameterValuesHandler : RestParametersHandler
{
    public bool CheckMapped { get; set; } = true;
    /// <summary>
    /// Never cleared between calls, so names pile up across repeated checks; the out argument
    /// returns this same list.
    /// </summary>
    public List<string> Errors { get; set; } = [];
    
    public RestDefautlParameterValuesHandler(RestParameterPropertiesList parameters) : base(parameters)
    {
    }

    public ObjectPathDictionary<ObjectPath> Mapped { get; set; }
    public IEnumerable<MetaElement> Fields { get; set; }

    public bool AreMissingValuesForRequiredParameters(
        out List<string> errors
    )
    {
        var areMissing = false;
        
        // Fields must be set before calling; null entries are skipped, as are fields with no
        // parameter of the same name.
        foreach (var element in Fields)
        {
            if (element is null)
            {
                continue;
            }

            var item = Parameters.Count > 0
                ? Parameters.FirstOrDefault(i =>i.Name == element.Name)
                : null;

            if (item is null || ValueIsRequired(item) || IsValueProvided(item))
            {
                continue;
            }

            Errors?.Add(element.Name);
            areMissing = true;
        }

        errors = Errors;
        return areMissing;
    }

    private static bool ValueIsRequired(RestParameterProperties item)
    {
        // True for an optional non-URL parameter, which makes the caller skip it, so URL
        // parameters are checked even when IsRequired is false.
        return !item.IsRequired && item.ParameterType != RestParameterLocationType.Url;
    }

    private bool IsValueProvided(RestParameterProperties item)
    {
        return !string.IsNullOrEmpty(item.Value) || (CheckMapped && IsValueMapped(Mapped, item));
    }

    private static bool IsValueMapped(ObjectPathDictionary<ObjectPath> mapped, RestParameterProperties parameter)
    {
        if (mapped is null) 
        { 
            return false; 
        }

        // A mapping counts when its key path's last node name equals the parameter name, e.g. a
        // key ending in node "userId" satisfies parameter "userId".
        return mapped
                .Where(map => map.Key.LastNode.Name == parameter.Name)
                .Select(i => i.Key)
                .FirstOrDefault() != null;
    }
}
