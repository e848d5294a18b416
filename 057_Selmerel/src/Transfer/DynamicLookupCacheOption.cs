/*
 * Whether a dynamic lookup cache only inserts or also updates.
 */
using System.Xml.Serialization;

namespace Selmerel.Transfer;

public enum DynamicLookupCacheOption
{
    InsertOnly,
    InsertAndUpdate
}
