/*
 * Translates function calls between rules-engine AeFunction nodes and OData function-call nodes,
 * using a fixed table of name pairs built in the constructor. Each pair is indexed twice: by
 * rules-engine name for outgoing calls and by OData name for incoming ones. GetODataFunction wraps
 * the parameters in a call node with a nullable result type. GetAqlFunction builds a function
 * identifier with argument nodes and swaps the argument order for indexof. Names missing from
 * either index throw ODataProviderException.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

using static Selmerel.Localization.Localizable;


namespace Selmerel.OData.Ado
{
	internal class ODataFunctionMap
	{
		private readonly NamedObjectList<AeToODataFunctionMap> AeToODataFunctionMaps = new NamedObjectList<AeToODataFunctionMap>();
		private readonly NamedObjectList<ODataToAeFunctionMap> ODataToAeFunctionMaps = new NamedObjectList<ODataToAeFunctionMap>();

		public ODataFunctionMap()
		{
			Build();
		}

		public SingleValueFunctionCallNode GetODataFunction(AeFunction function, SingleValueNode[] parameters, EdmPrimitiveTypeKind type)
		{
			// The lookup key is the rules-engine function name, for example "Find", which resolves
			// to "indexof".
			if (AeToODataFunctionMaps.TryGet(function.Function.Name, out var map))
			{
				return new SingleValueFunctionCallNode(map.ODataFunctionName, parameters, type.GetTypeReference(isNullable: true));
			}
			else
			{
				throw new ODataProviderException(string.Format(Messages.FunctionP0NotSupportedByODataProvider.Text, function.Function.Name));
			}
		}

		public AeFunction GetAqlFunction(string odataFunction, AeExpression[] parameters)
		{
			if (!ODataToAeFunctionMaps.TryGet(odataFunction, out var map))
			{
				throw new ODataProviderException(string.Format(Messages.FunctionP0IsNotSupported.Text, odataFunction));
			}

			var result = new AeFunction
			{
				Left = new AeIdentifier(map.AqlFunctionName)
				{
					IsFunction = true
				}
			};

			// This is a lazy sequence, so any reversal below is applied when AddRange enumerates
			// it.
			var args = parameters.Select(item => new AeArgument(item));

			// For example, indexof(Name, 'x') becomes Find('x', Name). Other argument shapes keep
			// their order.
			if (ReverseParams(odataFunction, parameters))
			{
				args = args.Reverse();
			}

			result.Args.Nodes.AddRange(args);

			return result;
		}

		private bool ReverseParams(string functionName, AeExpression[] parameters)
		{
			// For indexOf this reads the first two parameters, so an indexOf call with fewer than
			// two throws IndexOutOfRangeException. The short-circuit keeps other function names
			// from touching the array.
			if (string.Compare(functionName, "indexOf", StringComparison.OrdinalIgnoreCase) == 0 && parameters[0] is AeMemberAccess && parameters[1] is AeConstant)
			{
				return true;
			}

			return false;
		}

		private void Build()
		{
			(string aqlName, string odataName)[] pairs = new (string, string)[]
			{
				( "Contains", "contains" ),
				( "EndsWith", "endswith" ),
				( "StartsWith", "startswith" ),
				( "Length", "length" ),
				( "Find", "indexof" ),
				( "Substring", "substring" ),
				( "ToLower", "tolower" ),
				( "ToUpper", "toupper" ),
				( "Trim", "trim" ),
				( "Concatenate", "concat" ),
				( "Year", "year" ),
				( "Month", "month" ),
				( "Day", "day" ),
				( "Hour", "hour" ),
				( "Minute", "minute" ),
				( "Second", "second" ),
				( "Miliseconds", "fractionalseconds" ),
				( "Date", "date" ),
				( "Time", "time" ),
				( "Now", "now" ),
				( "MinDateTime", "mindatetime" ),
				( "MaxDateTime", "maxdatetime" ),
				( "Round", "round" ),
				( "Floor", "floor" ),
				( "Ceiling", "ceiling" ),
				( "Convert", "cast" ),
				( "IsSubstringOf", "substringof" )
			};

			// Both indexes come from the same pairs, so every name found in one direction also has
			// a mapping back.
			pairs.ForEach(item => AeToODataFunctionMaps.Add(new AeToODataFunctionMap(item.aqlName, item.odataName)));
			pairs.ForEach(item => ODataToAeFunctionMaps.Add(new ODataToAeFunctionMap(item.aqlName, item.odataName)));
		}
	}

	public class AeToODataFunctionMap : NamedBase
	{
		public AeToODataFunctionMap(string aqlName, string odataName)
		{
			Name = aqlName;
			ODataFunctionName = odataName;
		}

		public string ODataFunctionName { get; }
	}

	public class ODataToAeFunctionMap : NamedBase
	{
		public ODataToAeFunctionMap(string aqlName, string odataName)
		{
			Name = odataName;
			AqlFunctionName = aqlName;
		}

		public string AqlFunctionName { get; }
	}
}
