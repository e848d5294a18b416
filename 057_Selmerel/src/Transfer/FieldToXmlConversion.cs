/*
 * Lists the ways a record's fields are written to XML: as elements, as attributes, or as both.
 */
namespace Selmerel.Transfer
{
	public enum FieldToXmlConversion
	{
		ConvertFieldsToElements, 
		ConvertFieldToAttributes,  
		AttributesAndElements
	}
}
