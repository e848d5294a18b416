/*
 * Immutable name and value pair; its internal constructor lets only code in this assembly create
 * instances.
 */
namespace JaldaLin
{
	public class NanoXmlAttribute
	{
		private readonly string _name;
		private readonly string _value;

		public string Name { get {return _name;} }
		public string Value { get {return _value;} }

		internal NanoXmlAttribute(string name, string value)
		{
			_name = name;
			_value = value;
		}
	}
}
