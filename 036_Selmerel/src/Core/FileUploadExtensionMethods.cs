/*
 * Works out where an uploaded file should be written, either under a given local directory or
 * under the cluster's deployment directory. Both public entry points return TargetFilePath
 * unchanged when it is set; otherwise they assemble a file name from TargetFileName or a fallback,
 * append the extension for the file type, and combine it with the directory.
 */
namespace Selmerel.Core;

public static class FileUploadExtensionMethods
{


    public static string GetDestinationPath(this FileUploadSettings fileUploadSettings, string directory)
    {
        if (!string.IsNullOrEmpty(fileUploadSettings.TargetFilePath))
        {
            return fileUploadSettings.TargetFilePath;
        }

        var path = BuildPath(directory, fileUploadSettings);

        return path;
    }

    private static string BuildPath(string directory, FileUploadSettings fileUploadSettings)
    {
        var desiredFileName = GetDesiredFileName(fileUploadSettings);

        var uniqueFileName = GetFileName(directory, fileUploadSettings, desiredFileName);

        var newFilePath = FilePath.Combine(directory, uniqueFileName);
        return newFilePath;
    }

    /// <summary>
    /// Without a TargetFileName the fallback name gets the extension appended directly; only when
    /// TargetFileName is set is FilePath.GetUniqueFileName consulted for the name within the
    /// directory.
    /// </summary>
    private static string GetFileName(string directory, FileUploadSettings fileUploadSettings, string desiredFileName)
    {
        if (string.IsNullOrEmpty(fileUploadSettings.TargetFileName))
        {
            return $"{desiredFileName}{FileTypesExtensionMethods.GetExtention(fileUploadSettings.TargetFileExtension)}";
        }

        return FilePath.GetUniqueFileName(directory, desiredFileName, fileUploadSettings.TargetFileExtension);
    }

    /// <summary>
    /// The fallback is UserFilePath passed through FilePath.GetFileNameWithoutExtension.
    /// </summary>
    private static string GetDesiredFileName(this FileUploadSettings fileUploadSettings)
    {
        if (string.IsNullOrEmpty(fileUploadSettings.TargetFileName))
        {
            return FilePath.GetFileNameWithoutExtension(fileUploadSettings.UserFilePath);
        }
        else
        {
            return fileUploadSettings.TargetFileName;
        }
    }

    public static string GetCloudDestinationPath(this FileUploadSettings fileUploadSettings, IServerComponentHost host, string fileName, string type)
    {
        if (!string.IsNullOrEmpty(fileUploadSettings.TargetFilePath))
        {
            return fileUploadSettings.TargetFilePath;
        }

        var path = BuildCloudPath(fileUploadSettings, host, fileName, type);

        return path;
    }

    /// <summary>
    /// Car and Cfg files keep the name they were given, while any other type has its extension
    /// stripped both before and after the naming step, and the type's extension is then appended
    /// once.
    /// </summary>
    private static string BuildCloudPath(FileUploadSettings fileUploadSettings, IServerComponentHost host, string fileName, string type)
    {
        FileType[] acceptedTypes = [FileType.Car, FileType.Cfg];
        var path = host.ClusterSettings?.DeploymentDirectory?.Path;
        var fileType = (FileType)EnumProcessor.Parse(typeof(FileType), type);
        var isTargetFileNameEmpty = !string.IsNullOrEmpty(fileUploadSettings.TargetFileName);
        var targetFileName = !string.IsNullOrEmpty(fileUploadSettings.TargetFileName) ? fileUploadSettings.TargetFileName : fileName;
        targetFileName = acceptedTypes.Contains(fileType) ? targetFileName : FilePath.GetFileNameWithoutExtension(targetFileName);

        // isTargetFileNameEmpty is true when a TargetFileName was supplied, so a supplied name is
        // used as is and only the fallback fileName goes through GetUniqueFileName.
        var fileNameFinal = isTargetFileNameEmpty ? targetFileName : FilePath.GetUniqueFileName(path, targetFileName, fileType);
        fileNameFinal = acceptedTypes.Contains(fileType) ? fileNameFinal : FilePath.GetFileNameWithoutExtension(fileNameFinal);
         
        fileNameFinal = $"{fileNameFinal}{FileTypesExtensionMethods.GetExtention(fileType)}";
        

        return Path.Combine(path, fileNameFinal);
    }

}
