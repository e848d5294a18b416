/*
 * Adds lookup by exact, case-sensitive function name to a function list. Lookup returns the first
 * match in list order, and the indexer throws a localized error when nothing matches.
 */
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Localization;

namespace Selmerel.RulesEngine
{
	public class FunctionMetaList: FunctionList, IMetaFunctionList
	{
		IMetaFunction IMetaFunctionList.this[string name]
		{
			get
			{
				int i = IndexOf(name);
				if (i >= 0)
					return this[i];

				throw new LangException(string.Format(Localizable.Messages.FunctionP0NotFound.Text, name));
			}
		}

		public int IndexOf(string name)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Name == name)
					return i;
			}

			return -1;
		}

		public bool Contains(string name)
		{
			return IndexOf(name) >= 0;
		}
	}
}
