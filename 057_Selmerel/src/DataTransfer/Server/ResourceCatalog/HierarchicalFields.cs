/*
 * Persistable record holding a tree of layout fields for one resource catalog entry, stored as a
 * blob column. The tree can come from a list, or from a DTO whose layout is an XML string, or from
 * a BaseLayout converted by LayoutAdapter. GetSerializedString writes the tree back to XML. The
 * glossary and description methods walk the tree and match nodes to input rows by field Id.
 * HierarchicalFieldsFilter selects rows by ResourceCatalogId.
 */
using System.Xml;
using System.Xml.Serialization;
using Selmerel.DataTransfer.Server.Server_Management.Persisters;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Server.ResourceCatalog;

[PersistableTable(TableName = "HierarchicalFields")]
[Serializable]
public class HierarchicalFields
{
    public HierarchicalFields(List<HierachialLayoutField> fields)
    {
        FieldLayout = fields;
    }

    public HierarchicalFields(HierarchicalFieldsDTO dto)
    {
        // A null DTO gives a null layout string, which GetFieldLayout turns into an empty list.
        FieldLayout = GetFieldLayout(dto?.FieldLayout);
    }

    public HierarchicalFields()
    {

    }

    /// <summary>
    /// Rows without a FieldId are skipped and a missing GlossaryId becomes -1; for example three
    /// rows, two for field A and one for field B, give A a two-entry list and B a one-entry list.
    /// </summary>
    public void AddGloosaryTerms(List<HierarchicalFieldsDTO> fields)
    {
        var fieldGlossaries = new Dictionary<Guid?, List<FieldsGlossary>>(); // stores a Dictionary with fields -> their respective glossaries

        foreach (var field in fields) // first we seggregate the glossaries based on their respective fields (which is obtained through the DTO from the database.)
        {
            var glossary = new FieldsGlossary
            {
                GlossaryId = field.GlossaryId ?? -1L,
                GlossaryDescription = field.GlossaryDescription,
                GlossaryDomain = field.GlossaryDomain,
                GlossaryTerm = field.GlossaryTerm
            };

            Guid? key = field.FieldId ?? null;
            if (key != null)
            {
                if (fieldGlossaries.TryGetValue(key, out List<FieldsGlossary> existingGlossaries))
                {
                    existingGlossaries.Add(glossary);
                }
                else
                {
                    fieldGlossaries[key] = new List<FieldsGlossary> { glossary };
                }
            }
        }


        foreach (var (key, value) in fieldGlossaries)
        {
            // The grouped list replaces GlossaryList on every node with that Id at any depth;
            // nodes with no rows keep whatever list they had.
            UpdateGlossaryRecursively(FieldLayout, key, value);
        }
    }

    private void UpdateGlossaryRecursively(List<HierachialLayoutField> layoutList, Guid? key, List<FieldsGlossary> value)
    {
        foreach (var layoutField in layoutList)
        {
            // A match does not end the walk, so children are still searched and several nodes with
            // one Id share the same list instance.
            if (layoutField.Id == key)
            {
                layoutField.GlossaryList = value;
            }

            if (layoutField.Children != null && layoutField.Children.Any())
            {
                UpdateGlossaryRecursively(layoutField.Children, key, value);
            }
        }
    }

    private List<HierachialLayoutField> GetFieldLayout(string layout)
    {
        if (string.IsNullOrEmpty(layout))
        {
            return new List<HierachialLayoutField>();
        }

        using StringReader reader = new StringReader(layout);
        try
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<HierachialLayoutField>));
            // The as-cast yields null if the XML deserializes to another type.
            return xmlSerializer.Deserialize(reader) as List<HierachialLayoutField>;
        }
        catch (Exception)
        {
            // Any deserialization failure falls back to an empty tree rather than propagating.
            return new List<HierachialLayoutField>();
        }
    }

    public string GetSerializedString()
    {
        StringWriter stringWriter = new StringWriter();
        var serializedString = string.Empty;

        XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<HierachialLayoutField>));

        using (StringWriter textWriter = stringWriter)
        {
            using (System.Xml.XmlTextWriter xmlWriter = new XmlTextWriter(textWriter))
            {
                xmlSerializer.Serialize(xmlWriter, FieldLayout);

                serializedString = stringWriter.ToString();
            }
        }

        return serializedString;
    }

    /// <summary>
    /// The id is stamped as ArtifactId on every generated node and also stored as
    /// ResourceCatalogId.
    /// </summary>
    public HierarchicalFields(BaseLayout layout, long id)
    {
        FieldLayout = GetChildern(layout, id);
        ResourceCatalogId = id;
    }

    private List<HierachialLayoutField> GetChildern(BaseLayout layout, long id)
    {
        var adapter = new LayoutAdapter(layout, id);

        adapter.Convert();

        return adapter.Data;
    }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.Blob)]
    public List<HierachialLayoutField> FieldLayout { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public long Id { get; set; }

    [PersistableColumn()]
    public long ResourceCatalogId{ get; set; }

    public void UpdateGlossaryListForLeafNodes(List<ArtifactGlossaryDTO> glossaryList)
    {
        UpdateGlossaryList(FieldLayout, glossaryList);
    }

    /// <summary>
    /// Children are handled before their parent. A node with null or empty Children is a leaf and
    /// gets a fresh list built from the DTOs with its FieldId. Any other node gets an empty list,
    /// so every existing glossary entry is replaced.
    /// </summary>
    private void UpdateGlossaryList(List<HierachialLayoutField> fields, List<ArtifactGlossaryDTO> glossaryList)
    {
        if (fields == null)
        {
            return; 
        }

        foreach (var field in fields)
        {
            UpdateGlossaryList(field.Children, glossaryList);
            if (field.Children == null || !field.Children.Any())
            {
                field.GlossaryList = new List<FieldsGlossary>();
                var glossariesToAddToField = glossaryList.Where(g => g.FieldId == field.Id).ToList();
                foreach (var glossary in glossariesToAddToField)
                {
                    field.GlossaryList.Add(new FieldsGlossary{GlossaryId = glossary.GlossaryId, GlossaryDescription = glossary.GlossaryDescription, GlossaryDomain = glossary.Domain, GlossaryTerm = glossary.GlossaryTerm});
                }
            }
            else
            {
                field.GlossaryList = new List<FieldsGlossary>();
            }
        }
    }

    public void UpdateDescriptionForLeafNodes(List<Fields> fields)
    {
        UpdateDescriptionForFetching(FieldLayout, fields);
    }

    private void UpdateDescriptionForFetching(List<HierachialLayoutField> fields, List<Fields> allFields)
    {
        if (fields == null)
        {
            return;
        }

        foreach (var field in fields)
        {
            UpdateDescriptionForFetching(field.Children, allFields);
            if (field.Children == null || !field.Children.Any())
            {
                // A leaf takes the first matching description, or an empty string when no field
                // matches or its description is null.
                field.Description = allFields.Where(f => f.Id == field.Id).Select(f => f.Description).FirstOrDefault() ?? "";
            }
            else
            {
                field.Description = "";
            }
        }
    }
}

/// <summary>
/// Maps to the same table as HierarchicalFields so its ResourceCatalogId condition applies to those
/// rows.
/// </summary>
[PersistableTable(TableName = "HierarchicalFields")]

public class HierarchicalFieldsFilter : PersistableFilterBase
{
    [PersistableFilterColumn(Operator = FilterOperator.And)]
    public long ResourceCatalogId { get; set; }
}
