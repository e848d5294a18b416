/*
 * Combines functions into one collection grouped by name, with a second index keyed by display
 * text. Enumeration flattens all groups, and name lookups delegate to the matching group's
 * FunctionList. Adding a function updates both indexes, and Remove drops a whole name group
 * together with its display entries. The category list is computed from scalar functions on first
 * request and then cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.RulesEngine
{
	public class FunctionListCombined : IFunctionList
	{
		/// <summary>
		/// Keyed by function name; each entry holds every overload registered under that name.
		/// </summary>
		private readonly Dictionary<string, FunctionList> Functions = new();
		/// <summary>
		/// Keyed by display text. A later function with the same display replaces the earlier one
		/// here, while both stay in their name group.
		/// </summary>
		private readonly Dictionary<string, IMetaFunction> FunctionsByDisplay = new();

		/// <summary>
		/// Filled on the first GetCategoryList call and reused afterwards; Add and Remove leave it
		/// as it is.
		/// </summary>
		private string[] Categories;

		public IEnumerator GetEnumerator()
		{
			return Functions.Values.SelectMany(list => list.Cast<IMetaFunction>()).GetEnumerator();
		}

		public IEnumerable<IMetaFunction> ScalarFunctions => Functions.Values.Cast<IFunctionList>().SelectMany(list => list.ScalarFunctions).ToArray();

		IEnumerator<IMetaFunction> IEnumerable<IMetaFunction>.GetEnumerator()
		{
			return Functions.Values.Cast<IFunctionList>().SelectMany(list => list).GetEnumerator();
		}

		/// <summary>
		/// Every entry must be a RuleFunction here, because Cast throws InvalidCastException for
		/// any other IMetaFunction.
		/// </summary>
		public FunctionInfo[] GetFunctionInfos(bool includeMeta) => this.Cast<RuleFunction>().Select(item => item.CreateFunctionInfo(includeMeta)).ToArray();

		public void Add(IEnumerable<IMetaFunction> list)
		{
			foreach (IMetaFunction function in list)
			{
				Add(function);
			}
		}

		public void Remove(string key)
		{
			var functionsList = new FunctionList();
			if (Functions.TryGetValue(key, out functionsList))
			{
				Functions.Remove(key);
				functionsList.ForEach(val => FunctionsByDisplay.Remove(val.Display));
			}
		}

		private void Add(IMetaFunction func)
		{
			FunctionsByDisplay[func.Display] = func;
			GetList(func.Name, true).Add(func);
		}

		private FunctionList GetList(string name, bool create = true)
		{
			FunctionList list;
			// With create false, a missing name yields null, which the lookup methods turn into an
			// empty array or a null result.
			if (!Functions.TryGetValue(name, out list) & create)
			{
				list = new FunctionList();
				Functions[name] = list;
			}
			return list;
		}

		public bool Contains(IMetaFunction func)
		{
			FunctionList list = GetList(func.Name, false);
			return list != null && list.Contains(func);
		}

		public IReadOnlyCollection<string> GetCategoryList()
		{
			if (Categories != null)
			{
				return Categories;
			}

			var categories = new Dictionary<string, string>();

			foreach (IMetaFunction function in FunctionsByDisplay.Values.Where(a => a.IsScalar))
			{
				if (function.Category != null)
				{
					var cat = function.Category ?? Localization.Localizable.Strings.Unknown;
					// TryAdd ignores repeats, so each category name appears once.
					categories.TryAdd(cat, cat);
				}
			}

			Categories = categories.Values.ToArray();
			return Categories;
		}

		public IEnumerable<IMetaFunction> GetFunction(string name, bool isCaseSensitive = true) => GetList(name, false)?.GetFunction(name, isCaseSensitive).ToArray() ?? Array.Empty<IMetaFunction>();

		public IMetaFunction GetFunction(string name, AeExprList args) => GetList(name, false)?.GetFunction(name, args);

		public IMetaFunction GetFunctionByDisplay(string description)
		{
			if (string.IsNullOrWhiteSpace(description))
			{
				return null;
			}
			FunctionsByDisplay.TryGetValue(description, out var result);
			return result;
		}

		public IEnumerable<IMetaFunction> GetFunctionSubsetForCategory(string category)
		{
			return FunctionsByDisplay.Values.Where(meta => meta.Category == category);
		}

		public IEnumerable<IMetaFunction> GetScalarFunction(string name) => GetList(name, false)?.GetScalarFunction(name).ToArray() ?? Array.Empty<IMetaFunction>();

		public string GetDisplay(string functionName, Type[] args) => GetList(functionName, false)?.GetDisplay(functionName, args);
	}
}
