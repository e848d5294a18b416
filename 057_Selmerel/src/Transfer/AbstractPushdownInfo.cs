using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Class containing dynamic parameters that are needed for query generation; Used to store the source object or build parameters dictionary to be passed on to the query generator
	/// </summary>
	public class PushdownDynamicParameters
	{
		public string ActionName { get; }

		public PushdownDynamicParameters(string actionName)
		{
			ActionName = actionName;
			DynamicElementsReplacementInfo = new Dictionary<string, string>();
		}

		public Dictionary<string, string> DynamicElementsReplacementInfo { get; }

		public void AddInfo(string key, string value)
		{
			// TryAdd keeps the first value stored for a key, so adding a key a second time leaves
			// the earlier value in place.
			DynamicElementsReplacementInfo?.TryAdd(key, value);
		}
	}

	/// <summary>
	/// Serves as a dynamic parameter dictionary; Stores dynamic parameters for a single destination.
	/// </summary>
	public class PushdownDynamicParametersList : List<PushdownDynamicParameters>
	{
		/// <summary>
		/// Returns the dictionary of the first entry whose ActionName matches, or null when none
		/// does. Callers must check for null before they read keys.
		/// </summary>
		public new Dictionary<string, string> this[string actionName]
		{
			get
			{
				var chainItemInfo = this.FirstOrDefault(x => x.ActionName == actionName);

				if (chainItemInfo != null)
				{
					return chainItemInfo.DynamicElementsReplacementInfo;
				}

				return null;
			}
		}

		/// <summary>
		/// A null list is ignored. Entries are appended without merging, so when two entries share
		/// an action name, the string indexer only ever returns the earlier one.
		/// </summary>
		public void Concat(PushdownDynamicParametersList info)
		{
			info?.ForEach(Add);
		}
	}
}
