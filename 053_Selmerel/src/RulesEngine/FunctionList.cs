/*
 * Keeps a list of function definitions, loaded either from FunctionInfo arrays or by reflecting
 * over classes marked with RuleFunctionClassAttribute whose public methods carry
 * FunctionAttribute. Two entries count as the same when their names are equal and their parameter
 * types match position by position. Add ignores such duplicates, while loading a class replaces
 * them. Lookups go by name, display text or category. The overload taking parsed arguments tries
 * exact type matches first and implicit conversions second.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using Selmerel.Parser;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.RulesEngine
{

	/// <summary>
	/// A collection of function definitions.
	/// </summary>
	[Serializable]
	public class FunctionList : CollectionBase, IFunctionList, IEnumerable<IMetaFunction>

	{
        public FunctionList() { }

        public FunctionList(FunctionInfo[] infos)
        {
            // Each info goes through Add, so an entry repeating an earlier name and parameter-type
            // list is dropped.
            infos.Select(item => new RuleFunction(item)).ForEach(Add);
        }

        public IMetaFunction this[int index]
        {
          get => (IMetaFunction)List[index];
          // The setter writes straight into the list, without the duplicate check that Add
          // performs.
          set => List[index] = value;
        }


        public FunctionInfo[] GetFunctionInfos(bool includeMeta)
        {
            // Every element must be a RuleFunction, because Cast throws on any other element.
            return this.Cast<RuleFunction>().Select(item => item.CreateFunctionInfo(includeMeta)).ToArray();
        }

        public bool Contains(IMetaFunction func)

        {
            foreach (IMetaFunction item in this)
            {
                if (item.Name == func.Name)
                {
                    if (ParameterTypesMatch(item, func)) 			
                        return true;

                }
            }

            return false;
        }

        public IEnumerable<IMetaFunction> GetScalarFunction(string name)
		{
			// The == operator makes this match ordinal and case-sensitive. A call passing only a
			// name binds to this overload, not to the one with the optional flag.
			return this.Where(function => function.IsScalar && function.Name == name);
		}

		public string GetDisplay(string functionName, Type[] args)
		{
            // Only definitions with as many parameters as args are tried, and each parameter type
            // must equal its argument type exactly. For example, args {long, string} match only
            // (long, string). Returns null when nothing fits.
            foreach (IMetaFunction func in GetFunction(functionName).Where(item => item.Parameters.Count == args.Length))
            {
                if (args.Where((t, i) => func.Parameters[i].Type != t).Any()) continue;
                
                return func.Display;
            }
            return null;
		}

		/// <summary>
		/// A list with only those elements that are scalar.
		/// </summary>
		public IEnumerable<IMetaFunction> ScalarFunctions => this.Where(function => function.IsScalar);

		/// <summary>
		/// Get list of functions by name.
		/// </summary>
		public IEnumerable<IMetaFunction> GetFunction(string name, bool isCaseSensitive = true)
		{
            return GetScalarFunction(name, isCaseSensitive);
		}

		public IMetaFunction GetFunctionByDisplay(string description)
		{
			return this.FirstOrDefault(function => function.Display == description);
		}

        public IReadOnlyCollection<string> GetCategoryList()
        {
            List<string> categories = new List<string>();
            // Where runs lazily, so each category is checked against the list as it grows.
            // Categories come out distinct in first-seen order: functions in A, B, A give [A, B].
            foreach (IMetaFunction f in this.Where(function => !categories.Contains(function.Category)))
            {
                categories.Add(f.Category);
            }
            return categories;
        }

        public IEnumerable<IMetaFunction> GetFunctionSubsetForCategory(string category)
        {
           return this.Where(function=>function.Category == category);
        }

        public IEnumerator<IMetaFunction> GetEnumerator()
        {
            foreach (IMetaFunction func in List)
                yield return func;
        }

        public void Add(IMetaFunction function)
        {
            if (Contains(function)) return;
            List.Add(function);
        }

        public IEnumerable<IMetaFunction> GetFunction(string name)
        {
            return GetScalarFunction(name);
        }

        public static bool ParameterTypesMatch(IMetaFunction function, IMetaFunction param)
		{
			if (function.Parameters.Count != param.Parameters.Count)
				return false;

			// all params should be same, not just count
			for (int i = 0; i < function.Parameters.Count; i++)
			{
				if (function.Parameters[i].Type != param.Parameters[i].Type)
					return false;
			}
			return true;
		}

        public IEnumerable<IMetaFunction> GetScalarFunction(string name, bool isCaseSensitive = true)
        {
            StringComparer comparison = isCaseSensitive
                ? JaldaLinContext.Comparers.CaseSensitiveComparer
                : JaldaLinContext.Comparers.CaseInsensitiveComparer;

            
            return this.Where(function => function.IsScalar && comparison.Compare(function.Name,name) == 0);
        }

        /// <summary>
        /// Counts are checked first. A variable-length definition without a context parameter needs
        /// at least as many arguments as parameters. A definition with no optional, context or
        /// variable-length parameters needs exactly as many. Parameters are then compared in order,
        /// and arguments past the last parameter are never examined. Example: (long a, params
        /// double[] rest) called with three arguments passes the count check, then tests argument 0
        /// against long and argument 1 against double.
        /// </summary>
        private bool ParametersMatch(IMetaFunction function, AeExprList argsList, bool useImplicitConversion)
        {
            var expressions = argsList.Cast<AeArgument>().Select(item => item.Value).ToArray();

            // only check amount for variable params length function
            if (function.IsVariableLengthArgs)
            {
                if (!function.Parameters.Any(item=>item.IsContext))
                    if (function.Parameters.Count > expressions.Length) return false;
            }

            if (!function.Parameters.Any(item=>item.IsOptional))
            {
                if (!function.Parameters.Any(item=>item.IsContext))
                {
                    if (!function.IsVariableLengthArgs)
                        if (expressions.Length != function.Parameters.Count) return false;
                }
            }

            for (int i = 0; i < function.Parameters.Count; i++)
            {
                // Running out of arguments succeeds for a variable-length definition. Otherwise
                // only an optional or context parameter may be left unfilled.
                if (i >= expressions.Length)
                    if (function.IsVariableLengthArgs)
                        return true;

                var param = function.Parameters[i];

                if (expressions.Length <= i)
                {
                    if (param.IsOptional) return true;
                    if (param.IsContext) return true;
                    return false;
                }

                // A path parameter is checked by object kind and then accepts the call at once, so
                // the parameters after it are not compared. A failed check throws LangException
                // instead of returning false.
                if (param.PathObjectType != PathObjectType.None)
                {
                    ValidatePathObjectType(expressions[i], param.PathObjectType);
                    return true;
                }

                if (expressions[i].NetType == null) return false;


                // A literal null passes for object or string parameters. For other types it falls
                // through to the normal type test.
                if (expressions[i] is AeConstant && expressions[i].Token == "null")
                {
                    // null value special treatment - if the function expects reference type, we allow it
                    if (function.Parameters[i].Type == typeof(object) || function.Parameters[i].Type == typeof(string))
                        continue;

                }

                // Nullable parameter types are unwrapped, and a params array is compared by its
                // element type.
                var expectedType = function.Parameters[i].Type.GetUnderlyingNullableType();
                if (function.Parameters[i].IsParamsArray)
                    expectedType = expectedType.GetElementType();
                
                if (!expressions[i].NetType.DoesTypeMatch(expectedType, useImplicitConversion))return false; // added to deal with integer literal matching Int64 type
            }

            return true;
        }

        private void ValidatePathObjectType(AeExpression expression, PathObjectType objectType)
        {
            string pathName;
            if (expression is AeIdentifier identifierExpression)
            {
                pathName = identifierExpression.Token;
            }
            else
            {
                pathName = expression.Expression;
            }

            // Each allowed flag pairs with one object kind, and the Child flag accepts a
            // Collection.
            if (objectType.HasFlag(PathObjectType.EmbeddedObject) && expression.ObjectType == RuleObjectType.EmbeddedObject) return;

            if (objectType.HasFlag(PathObjectType.Element) && expression.ObjectType == RuleObjectType.Element) return;

            if (objectType.HasFlag(PathObjectType.Object) && expression.ObjectType == RuleObjectType.Object) return;

            if (objectType.HasFlag(PathObjectType.Child) && expression.ObjectType == RuleObjectType.Collection) return;

            throw new LangException($"Invalid object type for path '{pathName}'");
        }

        public IMetaFunction GetFunction(string name, AeExprList args)
		{
			// The first pass requires exact type matches. Only when it finds nothing is the list
			// searched again with implicit conversion allowed, so an exact overload wins over a
			// convertible one. Returns null if neither pass finds a match.
			foreach (var function in this.Where(function => function.Name == name && ParametersMatch(function, args, false)))
			{
				return function;
			}

            return this.FirstOrDefault(function => function.Name == name && ParametersMatch(function, args, true));
        }

		public void AddFunctionClass(string functionClassName)
		{
			// Type.GetType is told to throw on an unresolved name. Every failure in this block,
			// including the not-a-function-class error, is rewrapped with the localized loading
			// message.
			try
			{
				var type = Type.GetType(functionClassName, true);
				AddFunctionClass(type);
			}
			catch (Exception ex)
			{
				throw new LangException(string.Format(Localizable.Messages.ErrorLoadingTypeP0.Text, functionClassName), ex);
			}
		}

		public void AddFunctionClass(Type functionClass)
		{
			if (!IsFunctionClass(functionClass))
				throw new LangException(string.Format(Localizable.Messages.ClassP0IsNotAValidRulesFunctionClass.Text, functionClass.Name));

			AddFunctions(functionClass);
		}

		public bool IsFunctionClass(Type functionClass)
		{
			// Only an attribute declared on the class itself counts, not one inherited from a base
			// class.
			Object[] attributes = functionClass.GetCustomAttributes(typeof(RuleFunctionClassAttribute), false);
			return attributes.Length > 0;
		}

		private void AddFunctions(Type functionClass)
		{
			// GetMethods without flags returns public methods only, and of those only the ones
			// passing IsValidFunction are added.
			foreach (var method in functionClass.GetMethods().Where(IsValidFunction))
			{
				AddFunction(method);
			}
		}

		public static IEnumerable<IRuleFunction> GetFunctions(object instance)
		{
			// Lazily yields the functions of the instance's runtime type, binding each one to the
			// given instance as it is produced.
			foreach (IRuleFunction function in GetFunctions(instance.GetType()))
			{
				function.Instance = instance;
				yield return function;
			}
		}

        public static IEnumerable<IRuleFunction> GetFunctions(Type type)
		{
			foreach (RuleFunction function in type.GetMethods().Where(IsValidFunction).Select(method => new RuleFunction(method)))
			{
				LocalizeFunction(function);
				yield return function;
			}
		}

		public static bool IsValidFunction(MethodInfo method)
		{
            FunctionAttribute attr = method.GetCustomAttributes(false).OfType<FunctionAttribute>().FirstOrDefault();
            // The attribute must be declared on the method itself. One marked DebugOrQaOnly is
            // accepted only while the context reports QA, debug or instrumentation mode.
            return attr != null && (!attr.DebugOrQaOnly || JaldaLinContext.IsQaOrDebugOrInstrumentationOn);
		}

		private static bool HasAttribute(MethodInfo method, Type type)
		{
			Object[] attributes = method.GetCustomAttributes(type, false);
			return attributes.Length > 0;
		}

		private void AddFunction(MethodInfo method)
		{
			var function = new RuleFunction(method);
			LocalizeFunction(function);
			// A method repeating an existing name and parameter-type list replaces that entry in
			// place, so a class loaded later overrides earlier definitions.
			if (Contains(function))
				Replace(function);
			else
				Add(function);
		}

		private void Replace(RuleFunction function)
		{
			int index = this.IndexOf(item => item.Name == function.Name && ParameterTypesMatch(function, item));
            // Contains matched just before, so this throw is reached only if the list changed in
            // between.
            if (index < 0) throw new LangException("Function " + function.Name + " not found in list");

            this[index] = function;
		}

		private static void LocalizeFunction(RuleFunction function)
		{
            // The default locale keeps the texts as built. Otherwise the description is looked up
            // by the unlocalized Display text and applied only if found.
            if (Localizable.IsDefaultLocale) return;

            FunctionDesc funcDesc = Localizable.Functions[function.Display];
			if (funcDesc != null)
				function.Localize(funcDesc);
		}
	}
}
