/*
 * Path settings for automatic mapping between a source and a destination metadata object, with
 * match type, validation and recursion flags.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class AutoMapProperties
	{
		public string Source { get; set; }
		public string Destination { get; set; }
		public bool ValidatePaths { get; set; } = true;
		public bool AutoCreateLayout { get; set; }
		public ObjectPath SourcePath { get; set; }
		public ObjectPath DestinationPath { get; set; }
		public AutoMapperMatchType MatchType = AutoMapperMatchType.FuzzyMatch;
		public bool CheckRecursion { get; set; } = true;

		/// <summary>
		/// Set Source and Destination first; each string is parsed into an ObjectPath, replacing
		/// any previous path, and validated against its own metadata object and that object's Name.
		/// </summary>
		public void CreatePaths(IMetaObject MapStartMeta, IMetaObject MapEndMeta)
        {
			SourcePath = new ObjectPath(Source);
			SourcePath.Validate(MapStartMeta, MapStartMeta.Name, true);
			DestinationPath = new ObjectPath(Destination);
			DestinationPath.Validate(MapEndMeta, MapEndMeta.Name, true);
		}
	}
}
