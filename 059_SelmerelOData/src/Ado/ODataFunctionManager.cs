/*
 * Keeps named sets of function name mappings between the rules engine and OData. The dictionary is
 * seeded with a single map under "Default", and DefaultMap returns that map.
 */
namespace Selmerel.OData.Ado
{
    internal class ODataFunctionManager
	{
		private const string Default = "Default";

		private readonly Dictionary<string, ODataFunctionMap> Maps = CreateDefaultMap();

		public ODataFunctionMap DefaultMap => Maps[Default];
		private static Dictionary<string, ODataFunctionMap> CreateDefaultMap()
		{
			var dict = new Dictionary<string, ODataFunctionMap>();
			var map = new ODataFunctionMap
			{
			};

			dict.Add(Default, map);

			return dict;
		}

	}
}
