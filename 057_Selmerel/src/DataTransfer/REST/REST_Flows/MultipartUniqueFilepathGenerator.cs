/*
 * Returns a new path in the same directory as the given one, whose file name comes from
 * FilePath.GetUniqueFileNameUsingGuid, given the original base name and the text after the last
 * '.'.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST.REST_Flows;

public class MultipartUniqueFilepathGenerator
{
	public static string GetUniqueFilepath(string original)
	{
		var directory = FilePath.GetDirectoryName(original, true);
		var filenameWithoutExtension = FilePath.GetFileNameWithoutExtension(original);
		var extension = original.GetLastNode('.');

		var filename = FilePath.GetUniqueFileNameUsingGuid(directory, filenameWithoutExtension, extension);
		var newfilepath = FilePath.Combine(directory, filename);

		return newfilepath;
	}
}
