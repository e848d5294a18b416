/*
 * Holds the chosen preview data source type and a preview data file path. It can also create an
 * empty preview data file at a path given as a plain string.
 */
using Selmerel.DataContracts;
using Type = System.Type;
using Aes = System.Security.Cryptography.Aes;
using ICloneable = System.ICloneable;
using Int32 = System.Int32;
using Object = System.Object;
using ObsoleteAttribute = System.ObsoleteAttribute;
using ValueType = System.ValueType;

namespace Selmerel.Core;

public interface ISupportsAlternatePreviewSource
{
	PreviewDataSourceType PreviewDataSource { get; set; }
	
	FilePath PreviewDataFilePath { get; set; }
	
	void CreateEmptyPreviewDataFile(string filePath);
}
