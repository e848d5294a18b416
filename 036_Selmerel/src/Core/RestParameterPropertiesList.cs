/*
 * A named list of REST parameters with lookups by name, optionally by location, plus helpers that
 * copy it without headers, reset the Cursor entry and merge another list.
 */
namespace Selmerel.Core;

[Serializable]
public class RestParameterPropertiesList : NamedObjectList<RestParameterProperties>
{
    public RestParameterPropertiesList()
    {
    }

    public RestParameterPropertiesList(NamedObjectList<RestParameterProperties> source)
    {
        this.AddRange(source);
    }

    public RestParameterPropertiesList(List<RestParameterProperties> source)
    {
        this.AddRange(source);
    }
    
    public RestParameterPropertiesList GetListWithoutHeaders()
    {
        return new RestParameterPropertiesList(this.Where(x => x.ParameterType != RestParameterLocationType.Header).ToList());
    }
    public RestParameterProperties? Find(string name, RestParameterLocationType parameterType)
    {
        return this.FirstOrDefault(p => p.Name == name && p.ParameterType == parameterType);
    }

    public override RestParameterProperties? Find(string name)
    {
        return this.FirstOrDefault(p => p.Name == name);
    }

    /// <summary>
    /// Drops the existing Cursor entry and appends a new String one, so its earlier value and
    /// settings are lost and it moves to the end.
    /// </summary>
    public void InsertCursor()
    {
        if (Contains("Cursor"))
        {
            Remove("Cursor");
        }
        Add(new RestParameterProperties { Name = "Cursor", DataType = DataType.String });
    }

    /// <summary>
    /// Entries already present by name keep priority; the others are added as the same instances,
    /// not copies.
    /// </summary>
    public void Append(RestParameterPropertiesList other)
    {
        other.ForEach(element =>
        {
            if (Contains(element.Name))
            {
                return;
            }
            Add(element);
        });
    }
}
