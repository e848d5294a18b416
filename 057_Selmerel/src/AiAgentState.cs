/*
 * Holds agent state as a tree of named nodes. Each node has string-keyed fields, referenced
 * sub-states and named collections of child states. The same tree can be copied into a
 * CDataObject, rendered as a JSON object, or turned into an IMetaObject that describes its shape.
 * The copy into a data object matches referenced states and child collections to the target by
 * list position, not by name. JSON and meta output instead use the names the states carry.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

#nullable enable
public class AgentStateData
{
    public string Name { get; set; } = null!;
    public List<AgentStateData> Referenced { get; set; } = [];

    public List<AgentStateCollection> Children { get; set; } = [];

    public List<KVPair> Fields { get; set; } = [];

    public void UpdateDataObjectWithState(IDataObject data)
    {
        // Only CDataObject targets are filled. Any other IDataObject is left untouched and no
        // error is raised.
        if (data is not CDataObject cData) return;
        
        // Any exception thrown during the walk ends it quietly, and values already written stay in
        // place.
        try
        {
            foreach (var field in Fields)
            {
                // A field whose key is not an element of the target's meta is skipped, so state
                // keys unknown to the schema are dropped silently.
                if (field?.Key != null && cData.Meta.Elements.Contains(field.Key))
                    cData[field.Key] = field.Value;
            }

            for (int i = 0; i < Referenced.Count; i++)
            {
                var reference = Referenced[i];
                // Referenced[i] pairs with the target's i-th referenced slot. An empty slot first
                // gets a new object built from the i-th referenced meta, so the recursive call has
                // something to write into.
                cData.Referenced[i] ??= new CDataObject(data.Meta.Referenced[i]);
                reference.UpdateDataObjectWithState(data.GetReferenced(i));
            }

            for (int i = 0; i < Children.Count; i++)
            {
                var child = Children[i];
                foreach (var item in child.Data)
                {
                    // Each state item appends a new child object to collection i, but only when
                    // the i-th child meta is an IMetaObject; otherwise the item is skipped.
                    if (cData.Meta.Children[i] is IMetaObject childMeta)
                    {
                        var childObj = new CDataObject(childMeta);
                        cData.Children[i].Add(childObj);
                        item.UpdateDataObjectWithState(childObj);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }


    #nullable enable
    /// <summary>
    /// References, children and fields all share one JSON object, so a later entry with an existing
    /// name replaces the earlier one. Field values are stored as strings, and a null value stays
    /// null.
    /// </summary>
    public JsonNode ToJson()
    {
        var node = new JsonObject();
        
        foreach (var reference in Referenced)
        {
            if (reference.Name != null)
                node[reference.Name] = reference.ToJson();
        }

        foreach (var child in Children)
        {
            if (child.Name != null)
                node[child.Name] = child.ToJson();
        }

        foreach (var field in Fields)
        {
            if (field?.Key != null) 
                node[field.Key] = field.Value?.ToString();
        }

        return node;
    }
    
    #nullable enable
     /// <summary>
     /// Each child collection's shape comes from its first item alone and is registered under that
     /// item's name, not the collection's name. Empty collections add nothing, and every field is
     /// declared as a String element.
     /// </summary>
     public IMetaObject ToMetaObject()
    {
        var meta = new MetaObject(Name);

        foreach (var reference in Referenced)
        {
            meta.AddMeta(reference.ToMetaObject(), reference.Name!);
        }

        foreach (var child in Children)
        {
            var firstChild = child.Data.FirstOrDefault();
            if (firstChild == null)
                continue;
            meta.AddChildMeta(firstChild.ToMetaObject(), firstChild.Name);
        }

        foreach (var field in Fields)
        {
            meta.AddElement(field.Key, DataType.String);
        }

        return meta;
    }
}

public class AgentStateCollection
{
    public string Name { get; set; } = null!;
    public List<AgentStateData> Data { get; set; } = [];
    
    public JsonNode ToJson()
    {
        var node = new JsonArray();
        foreach (var stateData in Data)
        {
            node.Add(stateData.ToJson());
        }
        return node;
    }
}
