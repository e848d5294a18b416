using System.IO;





namespace Selmerel.Core;

public class RegressionHelper
{
    public RegressionHelper(RegressionProperties regressionProperties)
    {
        RegressionProperties = regressionProperties;
    }

    private RegressionProperties RegressionProperties { get; }

    /// <summary>
    /// Checks whether the baseline and the current directories have been selected in Regression Tester or Data Validation.
    /// </summary>
    /// <returns>True if both directories exist and are not null or empty; else returns false.</returns>
    public bool BaselineAndCurrentDirectoryExist()
    {
        // Whitespace-only paths count as not selected.
        return RegressionProperties.CurrentDirectory != null &&
            !string.IsNullOrWhiteSpace(RegressionProperties.CurrentDirectory.UncPath) &&
            RegressionProperties.BaselineDirectory != null &&
            !string.IsNullOrWhiteSpace(RegressionProperties.BaselineDirectory.UncPath);
    }

    /// <summary>
    /// Checks whether the baseline and the current directories selected in Regression Tester or Data Validation are the same.
    /// </summary>
    /// <returns>True if both directories have the same path; else returns false.</returns>
    public bool BaselineAndCurrentDirectorySame()
    {
        // A null current directory gives false. If only the baseline is null, the comparison is
        // against null and also gives false. The comparison is case-sensitive and ordinal.
        if (RegressionProperties.CurrentDirectory != null)
        {
            return RegressionProperties.CurrentDirectory.UncPath
             .Equals(RegressionProperties.BaselineDirectory?.UncPath);
        }

        return false;
    }

    /// <summary>
    /// Checks whether the selected baseline or current directory in Regression Tester or Data Validation contains no folders.
    /// </summary>
    /// <returns>True if the directory contains no folders; else returns false.</returns>
    public bool DirectoryEmpty(RegressionType regressionType)
    {
        try
        {
            // Only subfolders are counted; loose files still count as empty.
            return FilePath.GetDirectories(GetBaselineOrCurrentDirectoryPath(regressionType)).Length == 0;
        }
        catch (Exception ex)
        {
            // Any file-system error is wrapped in CPException so callers handle a single exception
            // type.
            throw new CPException(ex);
        }
    }

    /// <summary>
    /// Checks whether the selected baseline or current directory contains a folder for the item.
    /// </summary>
    /// <returns>True if the folder for the item exists; else returns false.</returns>
    public bool DirectoryContains(string itemPath, RegressionType regressionType)
    {
        try
        {
            return FilePath.DirectoryExists(GetDirectoryPathForItem(itemPath, regressionType), null);
        }
        catch (Exception ex)
        {
            throw new CPException(ex);
        }
    }

    /// <summary>
    /// Deletes folders in the selected baseline or current directory in Regression Tester or Data Validation.
    /// </summary>
    public void DeleteDirectories(RegressionType regressionType)
    {
        var directoryPath = GetBaselineOrCurrentDirectoryPath(regressionType);
        if (directoryPath != null)
        {
            DeleteFolders(directoryPath);
        }
    }

    /// <summary>
    /// Deletes a folder in the selected baseline or current directory in Regression Tester or Data Validation.
    /// </summary>
    public void DeleteDirectoryForItem(string itemPath, RegressionType regressionType)
    {
        var directoryPath = GetBaselineOrCurrentDirectoryPath(regressionType);
        // Nothing is deleted when the chosen directory has not been set.
        if (directoryPath == null) return;

        try
        {
            FilePath.DeleteDirectory(GetDirectoryPathForItem(itemPath, regressionType), true);
        }
        catch (Exception ex)
        {
            throw new CPException(ex);
        }
    }

    private void DeleteFolders(string filePath)
    {
        try
        {
            // The list is materialised before the loop so that deleting folders cannot disturb the
            // enumeration.
            var directoriesToDelete = FilePath.GetDirectories(filePath, "*", SearchOption.TopDirectoryOnly).ToList();

            foreach (var item in directoriesToDelete)
            {
                FilePath.DeleteDirectory(item, true);
            }
        }
        catch (Exception ex)
        {
            throw new CPException(ex);
        }
    }

    /// <summary>
    /// The item's folder is its path relative to the project, without the extension, under the
    /// baseline or current root.
    /// </summary>
    private string GetDirectoryPathForItem(string filePath, RegressionType regressionType)
    {
        var relativePath = FilePath.GetRelativePath(filePath, RegressionProperties.ProjectPath);
        var directoryPath = FilePath.ChangeExtension(relativePath, null);
        return FilePath.Combine(GetBaselineOrCurrentDirectoryPath(regressionType), directoryPath);
    }

    private string GetBaselineOrCurrentDirectoryPath(RegressionType regressionType)
    {
        return regressionType == RegressionType.Baseline ?
            RegressionProperties.BaselineDirectory?.UncPath
            : RegressionProperties.CurrentDirectory?.UncPath;
    }
}
