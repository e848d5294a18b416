using System;

namespace Selmerel.Core
{
	/// <summary>
	/// Usage count of one named command or toolbox item, with the time it was first used.
	/// </summary>
	[Serializable]
	public class ItemStats : NamedBase
	{
		public DateTime FirstUse { get; set; }

		public int UseCount { get; set; }

		public void IncrementUseCount()
		{
			UseCount++;
		}
	}
}
