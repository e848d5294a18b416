/*
 * Named list of ActionParameterInfo entries that adds nothing to the NamedObjectList base.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class ActionParameterList : NamedObjectList<ActionParameterInfo>
	{
	}
}
