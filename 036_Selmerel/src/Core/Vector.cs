/*
 * Holds one text chunk with its source data object, embedding and string metadata; the embedding
 * and metadata start empty, not null.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Core;

public class Vector 
{
    public string Id { get; set; }
    
    public IDataObject DataObject { get; set; }

    public string Chunk { get; set; }

    public double[] Embedding { get; set; } = Array.Empty<double>();
    
    public Dictionary<string,string> metadata { get; set; } = new();
}
