/*
 * Describes one column of a type. The serialized dataType string is parsed once into coreDataType,
 * and NetType is derived from that on first read unless it is set directly.
 */
using System.Diagnostics;
using Selmerel.Core;
using Newtonsoft.Json;
using DataType = Selmerel.Core.DataType;
using System.Xml.Serialization;

namespace Selmerel.Core
{
	[Serializable]
	[DebuggerDisplay("{GetType().Name} {name} ({dataType})")]
	public class AColumn : ABase
	{
		[NonSerialized]
		private Type _type;
		private DataType? _coreDataType;

		#region Serialized Properties
		
		public int ordinal { get; set; }
		public string type { get; set; }
		public string dataType { get; set; }
		public bool isKey { get; set; }
		public bool isRequired { get; set; }
		
		[JsonIgnore, XmlIgnore]
		public Type NetType {
			// _type is NonSerialized, so after deserialization it is rebuilt from coreDataType on
			// first access.
			get { return _type ?? (_type = coreDataType.GetSystemType()); }
			set { _type = value; }
		}

		[JsonIgnore, XmlIgnore]
		public DataType coreDataType
		{
			// The parsed value is cached, so changing dataType afterwards does not change
			// coreDataType.
			get => _coreDataType ??= EnumProcessor.ParseOrDefault(dataType, DataType.String);
			set => _coreDataType = value;
		}

		#endregion Serialized Properties
		
	}
}
