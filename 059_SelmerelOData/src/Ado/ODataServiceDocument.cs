/*
 * Data-contract shapes of the OData service document: a context URL plus one item per entity set,
 * serialized under the lower-case member names given in DataMember.
 */
using System.Runtime.Serialization;

namespace Selmerel.OData.Ado;

[DataContract]
public class ODataServiceDocument
{
	[DataMember(Name = "@odata.context")]
	public string OdataContext { get; set; } = string.Empty;

	[DataMember(Name = "value")]
	public List<ODataServiceDocumentItem> Value { get; set; } = new();
}

[DataContract]
public class ODataServiceDocumentItem
{
	[DataMember(Name = "name")]
	public string Name { get; set; } = string.Empty;

	[DataMember(Name = "kind")]
	public string Kind { get; set; } = "EntitySet";

	[DataMember(Name = "url")]
	public string Url { get; set; } = string.Empty;
}
