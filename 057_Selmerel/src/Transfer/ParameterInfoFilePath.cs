/*
 * File-path parameter that offers its directory as the distinct value and rebuilds its own path
 * when that directory changes. GetParameterInfoForDistinct wraps the directory in a
 * ParameterInfoDirectoryPath. SetCurrentValueFromDistinct later reads that object's new value.
 */
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class ParameterInfoFilePath : ParameterInfoSingleValue
{
    public ParameterInfoFilePath()
    {
        DataType = Selmerel.Core.DataType.FilePath;
    }

    public bool IsWebPath { get; set; }

    public FileUsage FileUsage { get; set; }
    
    /// <summary>
    /// Blank input is returned as is, and a cloud path yields its cloud directory. A path that
    /// IsDirectory accepts comes back unchanged, other valid paths yield their directory, and
    /// anything else gives null.
    /// </summary>
    public override string GetCurrentValueStringForDistinct()
    {
        if (string.IsNullOrWhiteSpace(CurrentValueStr))
        {
            return CurrentValueStr;
        }

        if (Common.IsFilePathValid(CurrentValueStr) || CloudPath.IsCloudPath(CurrentValueStr))
        {
            if (CloudPath.IsCloudPath(CurrentValueStr))
            {
                return CloudPath.GetDirectoryName(CurrentValueStr);
            }

            if (CurrentValueStr.IsDirectory())
            {
                return CurrentValueStr;
            }

            return FilePath.GetDirectoryName(CurrentValueStr, true);
        }

        return null;
    }

    public override ParameterInfoBase GetParameterInfoForDistinct()
    {
        var valueForDistinct = GetCurrentValueStringForDistinct();

        var info = new ParameterInfoDirectoryPath()
        {
            Name = "Directory Path"
        };

        info.SetCurrentValue(valueForDistinct);

        return info;
    }

    public override void SetCurrentValueFromDistinct(object value)
    {
        var directoryPath = ((ParameterInfoBase)value).NewValueStr;

        if (string.IsNullOrWhiteSpace(directoryPath) || !Common.IsFilePathValid(directoryPath))
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(CurrentValueStr) || !Common.IsFilePathValid(CurrentValueStr))
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(directoryPath))
        {
            return;
        }

        // Cloud directories are joined by plain concatenation, adding a backslash only when one is
        // missing.
        if (CloudPath.IsCloudPath(directoryPath))
        {
            NewValue = directoryPath + (directoryPath.EndsWith("\\") ? "" : "\\") + FilePath.GetFileName(CurrentValueStr);
            return;
        }

        // A non-consolidated directory keeps only this file's name.
        if (value is ParameterInfoDirectoryPath path && !path.IsConsolidated)
        {
            NewValue = FilePath.Combine(directoryPath, FilePath.GetFileName(CurrentValueStr));
            return;
        }

        // Consolidated directories get the result of FilePath.GetRelativePath, applied to this
        // file and the source's current directory, instead of only the file name.
        NewValue = FilePath.Combine(directoryPath, FilePath.GetRelativePath(CurrentValueStr, ((ParameterInfoBase)value).CurrentValueStr));
    }
}
