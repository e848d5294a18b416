/*
 * Base for named schema items: the lowercase name property is what gets serialized, and it comes
 * first in JSON order. Name only mirrors it for INamed.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Selmerel.Core;

[Serializable]
[DebuggerDisplay("{GetType().Name} {name}")]
public class ABase : INamed
{
	//Moving Name to the first in serialization
	[JsonProperty(Order = -2)]
	public string name { get; set; }
	public string DefaultValue { get; set; }
	public string Description { get; set; }

	[XmlIgnore]
	[JsonIgnore]
	public string Name
	{
		get { return name; }
		set { name = value; }
	}
}
