/*
 * Declares an empty public class that ForeignKeySchema uses as a parameter type.
 */
namespace Sap.Ado.Net {
	public class Field {
	}
}
