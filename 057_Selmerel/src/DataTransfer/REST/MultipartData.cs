/*
 * Holds one received multipart item: the place its content goes, the name it arrived under, and
 * whether it is a file or a text part.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

public class MultipartData
{

    public string DestinationFilePath { get; set; }

    public string FileName { get; set; }

    public MultipartFieldType FieldType { get; set; }

    public MultipartData(string path, string fileName, MultipartFieldType fieldType) : this(path, fileName)
    {
        FieldType = fieldType;
    }

    public MultipartData(string path, string fileName)
    {
        // When the resolved path fails IsFilePath, the incoming file name is stored instead; the
        // zip extractor applies the same test to choose between writing a file and setting a field
        // value.
        DestinationFilePath = (path.IsFilePath() ? path : fileName);
        FileName = fileName;
    }


}
