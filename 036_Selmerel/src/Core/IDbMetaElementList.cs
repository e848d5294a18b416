/*
 * Non-generic list of database meta elements that also looks items up by name.
 */
using System.Collections;

namespace Selmerel.Core
{
	public interface IDbMetaElementList  : IList
	{
		IDbMetaElement this[string name] { get; }
		int IndexOf(string name);
	}
}
