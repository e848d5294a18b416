/*
 * An enumerable set of meta functions. It can be searched by name, display text or category, gives
 * the category list, and exports function infos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Selmerel.Core
{
	/// <summary>
	/// This converter lets property grids expand the list and show its members.
	/// </summary>
	[TypeConverter(typeof (ExpandableObjectConverter))]
	public interface IFunctionList : IEnumerable<IMetaFunction>
	{
		IEnumerable<IMetaFunction> ScalarFunctions { get; }
		bool Contains(IMetaFunction func);

		IReadOnlyCollection<string> GetCategoryList();

		/// <summary>
		/// Returns a sequence, so several functions can match one name. Matching is case-sensitive
		/// unless the caller turns that off.
		/// </summary>
		IEnumerable<IMetaFunction> GetFunction(string name, bool isCaseSensitive = true);

        IMetaFunction GetFunctionByDisplay(string description);

		IEnumerable<IMetaFunction> GetFunctionSubsetForCategory(string category);
		IEnumerable<IMetaFunction> GetScalarFunction(string name);
		string GetDisplay(string functionName, Type[] args);
		FunctionInfo[] GetFunctionInfos(bool includeMeta);
	}
}
