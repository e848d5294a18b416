/*
 * Read access to a project archive at Path: it loads documents of several kinds by path, converts
 * file paths between absolute and relative forms, opens read streams, lists files by type and
 * exposes shared item providers and config parameters. It is IDisposable, so holders should
 * dispose it when done.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Selmerel.Core;

public interface IArchive : IDisposable, IHasServerComponentHost
{

    object LoadCatalogDocument(String path);
    bool IsRunTime { get; }

    public string Path { get; }
    object LoadFlowDocument(string startItem);
    object LoadObservedDocument(string filePath);
    object LoadUdDocument(string startItem);
    /// <summary>
    /// Returns an int; searchPathIfNotFound and context are optional and default to null.
    /// </summary>
    int SetAbsolutePath(FilePath filePath, string referencePath, string searchPathIfNotFound = null,
        IFileContext context = null);
    void SetRelativePath(FilePath filePath, string referencePath);
    Stream CreateReadStreamDisplayPath(string displayPath, IFileContext context);
    IEnumerable<string> GetFileList(params FileType[] fileTypes);
    IEnumerable<string> GetProjectFileList(params FileType[] fileTypes);
    bool DoesFileExist(string filePath);
    IEnumerable<string> GetPaths();

    object LoadDeployedRestApi(string relativePath);

    ISharedItemsProvider SharedItemsProvider { get; }
    IAtlSharedItemsProvider AtlSharedItemsProvider { get; }
    Stream CreateArchiveItemReadStream(string filePath,IFileContext context = null);
    IEnumerable<IConfigFileParameter> GetConfigFileParameters();
}
