using Newtonsoft.Json;

namespace Selmerel.Core;

/// <summary>
/// ObjectWrapper class is used for serialization of objects so that serialized
/// object can be deserialized with proper deserializer of .NET Framework.
/// </summary>
[Serializable]
[JsonConverter(typeof(SelmerelObjectWrapperJsonSerializer))]
public class ObjectWrapper
{
	public ObjectWrapper()
	{

	}

	public ObjectWrapper(object objectToWrap)
	{
		if (objectToWrap is null)
		{
			// The literal "null" keeps TypeName set even when nothing is wrapped.
			TypeName = "null";
		}
		else
		{
			// FullName carries namespace and type name but no assembly name.
			TypeName = objectToWrap.GetType().FullName;
		}

		WrappedObject = objectToWrap;
	}

	/// <summary>
	/// Stores the type information of the original object to reconstruct
	/// the original object from JSON data
	/// </summary>
	public string TypeName { get; set; }
	
	/// <summary>
	/// Stores the reference of original object to pass it on for serialization
	/// </summary>
	public object WrappedObject { get; set; }
}
