/*
 * Converts one source file to text. ConvertFile checks the path, downloads cloud sources to a
 * uniquely named temp file, and filters PDF pages or copies other files to a temp copy. It can
 * deskew PDFs through a Python script, then picks a converter. When the request goes to a Python
 * server and the source was a cloud path, it uploads the working file. It then builds request
 * parameters, runs ModelConverter and splits PDF output. Each local or cloud temporary is recorded
 * in _itemData.filesToDelete, and cleanup runs in the finally block whether the conversion
 * succeeds or fails.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using Selmerel.DataContracts.PythonServer;
using Selmerel.DataTransfer;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;


public class TextConverterHelper
{
    private readonly DataflowItemDataTextConverter _itemData;
    private readonly IFlowRuntimeContext _context;
    private readonly CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// Filled with the account name and key taken from the source directory's authentication, in
    /// the Azure Storage connection-string layout.
    /// </summary>
    private const string ConnectionStringFormat = "DefaultEndpointsProtocol=https;AccountName={0};AccountKey={1};EndpointSuffix=core.windows.net";

    public TextConverterHelper(
        DataflowItemDataTextConverter itemData,
        IFlowRuntimeContext context,
        CancellationTokenSource cancellationTokenSource)
    {
        _itemData = itemData;
        _context = context;
        _cancellationTokenSource = cancellationTokenSource;
    }

    public List<string> ConvertFile(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            throw new ArgumentException("File path is required.", nameof(filePath));
        }

        // In a cloud deployment, only paths with the cloud protocol prefix are accepted, and this
        // is checked before existence.
        if (JaldaLinContext.IsCloudDeployment && !filePath.StartsWith(UriPath.STR_Prot_Cp))
        {
            throw new ArgumentException($"Source file path must be a cloud path {UriPath.STR_Prot_Cp}", nameof(filePath));
        }

        if (!Selmerel.Core.FilePath.FileExists(filePath))
        {
            throw new Exception("File does not exist.");
        }

        var localFilePath = HandleCloudPath(filePath);

        // The directory of the original path, not the local copy, is the upload target and the
        // source for web info and the connection string.
        var directory = Path.GetDirectoryName(filePath)
            ?? throw new ArgumentException("Unable to construct cloud filepath", nameof(filePath));

        try
        {
            localFilePath = ProcessPdfIfRequired(localFilePath);
            // The working copy is recorded for deletion, so the source file itself is never
            // removed.
            _itemData.filesToDelete.Add(localFilePath);

            // Returns the deskewed PDF when the script succeeds, otherwise the same path.
            localFilePath = DeskewPdfIfRequired(localFilePath);

            var converterBuilder = TextConverterFactory.GetConverterBuilder(localFilePath, _itemData);

            // Both paths stay null unless a Python-server request has a cloud source, which
            // triggers an upload.
            CloudFileInfo cloudFileInfo = new(null, null);
            if (converterBuilder.IsAPythonServerRequest)
            {
                if (CloudPath.IsCloudPath(filePath))
                {
                    cloudFileInfo = PrepareCloudStorage(localFilePath, directory);
                }
            }


            var parameters = CreateConverterParameters(
                localFilePath,
                cloudFileInfo.CloudFilePath,
                directory,
                converterBuilder.RequiresPythonPath,
                cloudFileInfo.CloudOutputPath,
                CloudPath.IsCloudPath(filePath));
            
            IModelConverterRequest request = TextConverterFactory.GetConverterRequest(parameters);
            var outputString = ModelConverter.Convert(request, _cancellationTokenSource.Token, _context);

            // Only inputs whose path ends in "pdf" (ignoring case) go through the split. Other
            // inputs return a one-element list.
            return IsOutputSplitRequired(localFilePath) ? _itemData.SplitOutputIfRequired(_itemData.PDFConverterOptions.SplitOutput, outputString) : [outputString];
        }
        catch(HttpRequestException httpEx)
        {
            throw new Exception($"AI service request failed: {httpEx.Message}", httpEx);
        }
        catch (Exception ex)
        {
            throw new Exception($"Text conversion failed: {ex.Message}", ex);
        }
        finally
        {
            CleanupAllTemporaryFiles();
        }

    }

    /// <summary>
    /// Uploads the working file into the source's cloud directory. It then builds a
    /// protocol-prefixed path from the connection node, the joined raw path and the file name. The
    /// output path is that path's directory.
    /// </summary>
    private CloudFileInfo PrepareCloudStorage(string localFilePath, string cloudPath)
    {
        UploadFileToCloud(localFilePath, cloudPath);

        var webInfo = CloudPath.GetWebInfo(cloudPath, _context.DocumentContext);
        var rawPath = CloudPath.GetRawPath(cloudPath, _context?.DocumentContext);

        var CloudMachinePath = AddPrefix(rawPath, webInfo.RootPath);

        var cloudFilePath = Path.Combine(UriPath.STR_Prot_Cp, CloudPath.GetConnectionNode(cloudPath), CloudMachinePath, Path.GetFileName(localFilePath));
        var cloudOutputPath = NormalizePath(Path.GetDirectoryName(cloudFilePath));

        return new(cloudFilePath, cloudOutputPath);
    }



    private TextConverterRequestParameters CreateConverterParameters(string localFilePath, string cloudFilePath, string cloudPath,
        bool requiresPythonPath, string cloudOutputPath, bool IsCloudPath)
    {
        string updatedOutputPath;

        // A cloud output directory is rewritten into the same protocol-prefixed form, without a
        // file name. Web info comes from the source directory. Local or empty output paths pass
        // through unchanged.
        if (!string.IsNullOrWhiteSpace(_itemData.OutputDirectory.UncPath) &&
            CloudPath.IsCloudPath(_itemData.OutputDirectory.UncPath))
        {
            var substitutedPath = CloudPath.SubstitutePath(_itemData.OutputDirectory.UncPath);
            var webInfo = CloudPath.GetWebInfo(cloudPath, _context.DocumentContext);
            var rawPath = CloudPath.GetRawPath(substitutedPath, _context?.DocumentContext);

            var CloudMachinePath = AddPrefix(rawPath, webInfo.RootPath);
            updatedOutputPath = Path.Combine(UriPath.STR_Prot_Cp, CloudPath.GetConnectionNode(substitutedPath), CloudMachinePath);
        }
        else
        {
            updatedOutputPath = _itemData.OutputDirectory.UncPath;
        }

        // Python-path converters in a cloud deployment read the uploaded cloud file. This value is
        // null if no upload happened.
        string actualFilePath = requiresPythonPath && JaldaLinContext.IsCloudDeployment 
            ? cloudFilePath 
            : localFilePath;

        // Non-cloud sources reuse the input path as CloudFilePath and get no connection string.
        // CloudOutputPath is withheld whenever a Python path is required.
        return new TextConverterRequestParameters
        {
            InputFilePath = actualFilePath,
            CloudFilePath = IsCloudPath ? cloudFilePath : actualFilePath,
            OutputFilePath = updatedOutputPath,
            ConnectionString = IsCloudPath? GetConnectionString(cloudPath) : null,
            ItemData = _itemData,
            Context = _context,
            CloudOutputPath = requiresPythonPath ? null : cloudOutputPath,
            RotationCorrection = _itemData.PDFConverterOptions.ApplyRotationCorrection
        };
    }

    private bool IsOutputSplitRequired(string filePath) => filePath.EndsWith(FileType.Pdf.ToString(), StringComparison.OrdinalIgnoreCase);

    private string HandleCloudPath(string filePath)
    {
        if (!CloudPath.IsCloudPath(filePath))
            return filePath;

        // For example, report.pdf is downloaded as report_{guid}.pdf under a fresh temp root, so
        // repeated inputs don't collide.
        var tempRoot = TempFileManager.GetTempFileName();
        var originalFileName = Selmerel.Core.FilePath.GetFileName(filePath);

        var uniqueFileName = $"{Path.GetFileNameWithoutExtension(originalFileName)}_{Guid.NewGuid()}{Path.GetExtension(originalFileName)}";
        // The path is recorded before the download, so cleanup also covers it if the download
        // throws.
        _itemData.filesToDelete.Add(Path.Combine(tempRoot, uniqueFileName));
        return CloudPath.Download(filePath, tempRoot, uniqueFileName, _context?.DocumentContext);
    }

    private string ProcessPdfIfRequired(string localFilePath)
    {
        if (localFilePath.EndsWith(FileType.Pdf.ToString(), StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                // Page selection and password are applied together. Any failure becomes one
                // TransferException, and the original exception is dropped.
                return _itemData.GenerateFilteredPdf(_itemData.PDFConverterOptions.PagesToRead, localFilePath, _itemData.PDFConverterOptions.PdfPassword?.Value);
            }
            catch
            {
                throw new TransferException("Failed to unlock PDF. This may be due to invalid credentials or page range.");
            }
        }

        // Non-PDF files are copied beside the original under a temp name, and the copy becomes the
        // working file.
        var tempFilePath = TempFileManager.GetTempFileName(
            Path.GetFileNameWithoutExtension(localFilePath),
            Path.GetExtension(localFilePath),
            Path.GetDirectoryName(localFilePath));

        if (File.Exists(localFilePath))
        {
            File.Copy(localFilePath, tempFilePath);
        }

        return tempFilePath;
    }

    private string DeskewPdfIfRequired(string localFilePath)
    {
        if (!_itemData.PDFConverterOptions.Deskew)
            return localFilePath;

        // Runs only when the Deskew option is on and the path ends in "pdf".
        if (!localFilePath.EndsWith(FileType.Pdf.ToString(), StringComparison.OrdinalIgnoreCase))
            return localFilePath;

        // The output goes beside the input, so a.pdf produces a temp name based on a_deskewed with
        // the .pdf extension.
        var deskewedPath = TempFileManager.GetTempFileName(
            Path.GetFileNameWithoutExtension(localFilePath) + "_deskewed",
            ".pdf",
            Path.GetDirectoryName(localFilePath));

        var deskewArgs = new DeskewPdfPyArguments
        {
            InputPath = localFilePath,
            OutputPath = deskewedPath
        };

        // Null is passed because the script's paths are carried on the argument object itself.
        deskewArgs.CreateArguments(null);

        var executer = new PyExecuterBase();
        var result = executer.RunProcess(deskewArgs);

        // Validate completion messages and file existence
        var started = result?.Contains("Execution started") ?? false;
        var completed = result?.Contains("Execution completed") ?? false;
        // Success needs both markers in the script output and the output file on disk. Only then
        // is the deskewed file tracked for deletion.
        if (started && completed && File.Exists(deskewedPath))
        {
            _itemData.filesToDelete.Add(deskewedPath);
            return deskewedPath; // deskewed PDF is treated as the actual input
        }
    
        return localFilePath;
    }

    private void UploadFileToCloud(string localFilePath, string cloudPath)
    {
        var webInfo = CloudPath.GetWebInfo(cloudPath, _context.DocumentContext);
        
        CloudPath.Upload(localFilePath, cloudPath, Selmerel.Core.FilePath.GetFileName(localFilePath), _context?.DocumentContext);
        
        // The uploaded copy is recorded by its cloud path, so cleanup removes it through
        // CloudPath.Delete.
        _itemData.filesToDelete.Add(Path.Combine(cloudPath, Path.GetFileName(localFilePath)));
    }

    private string NormalizePath(string path)
    {
        // Path.Combine on Windows produces backslashes. For example, cp:\conn\dir becomes
        // cp:/conn/dir.
        var cleanPath = path.Replace("\\", "/");

        return cleanPath;
    }

    private string AddPrefix(string path, string rootPath)
    {
        return CloudPath.Join(path);
    }

    private string GetConnectionString(string filePath)
    {
        var webInfo = CloudPath.GetWebInfo(filePath, _context?.DocumentContext);
        return string.Format(ConnectionStringFormat,
        webInfo.Authentication.ConsumerKey.E,
        webInfo.Authentication.ConsumerSecret.E);
    }

    /// <summary>
    /// Cloud entries are deleted through the cloud API, and local ones only if they still exist.
    /// Entries stay in the list afterwards, so local files already gone are skipped.
    /// </summary>
    public void CleanupAllTemporaryFiles()
    {
        foreach (string path in _itemData.filesToDelete)
        {
            if (CloudPath.IsCloudPath(path))
            {
                CloudPath.Delete(path, _context?.DocumentContext, new Selmerel.Core.Files.FSItem() { FullName = path, IsDirectory = false});
            }
            else
            {
                if (Selmerel.Core.FilePath.FileExists(path))
                {
                    Selmerel.Core.FilePath.DeleteFile(path);
                }
            }
        }
    }
    
    private record CloudFileInfo(string CloudFilePath, string CloudOutputPath);
}
