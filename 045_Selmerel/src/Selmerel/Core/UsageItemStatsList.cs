using System;

namespace Selmerel.Core
{
	/// <summary>
	/// Usage statistics looked up by item name.
	/// </summary>
	[Serializable]
	public class UsageItemStatsList : NamedObjectList<ItemStats>
	{
	}
}
