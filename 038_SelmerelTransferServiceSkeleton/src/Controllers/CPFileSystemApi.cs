/*
 * Exposes a file-system HTTP API whose endpoints each follow the same path: wrap the request in
 * CPFileSystemRequestProcessor, read named values from it, and pass them to the provider and
 * connection that a new CPFileSystemDetails builds for that request. Local paths first go through
 * KeptInTempDirectory, which only restricts them on a cloud deployment. Upload and download work
 * on the server's disk directly. Copy, delete, rename, create-folder, list and item lookup go
 * through the provider. Only FSException is turned into a 400 carrying the exception; any other
 * exception leaves the action unhandled.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;

/// <summary>
/// Both Authorize attributes apply together, so a caller must satisfy the user policy and the
/// tenant policy.
/// </summary>
[Route("CPFileSystem")]
[ApiController]
[Authorize(Policy = "SelmerelUserRequirement")]
[Authorize(Policy = "TenantRequirement")]
public class CPFileSystemApi(IProvidesHost tenantService, ServiceProvider serviceProvider) :
    ApiControllerBaseWithTenant(tenantService, serviceProvider)
{
    /// <summary>
    /// RequestFormLimits lifts the form value and multipart body size limits to their type
    /// maximums, so large uploads are not rejected by the default form limits.
    /// </summary>
    [HttpPost("UploadFile")]
    [RequestFormLimits(ValueLengthLimit = int.MaxValue, MultipartBodyLengthLimit = long.MaxValue)]
    public ActionResult<string> UploadFileToServer()
    {
        // Both streams are declared outside the try so the finally block can close whichever ones
        // were opened; either one stays null if a step fails before it is assigned.
        Stream formFileContentStream = null;
        Stream fileStream = null;
        try 
        {
            var request = new CPFileSystemRequestProcessor(Request);
            // The path check runs before the media-type check, so a refused path gives a 400 even
            // when the request would otherwise get a 415.
            var targetFilePath = KeptInTempDirectory(request.GetValue("TargetFilePath"));

            if (request.InvalidRequest())
                return new UnsupportedMediaTypeResult();

            if (!request.RequestHasFiles)
                throw new FSException(Strings.FileDoesNotExistInRequest);

            formFileContentStream = request.GetRequestStream();

            // FileMode.Create overwrites an existing file at the target path, or creates a new
            // one.
            fileStream = new FileStream(targetFilePath, FileMode.Create);

            formFileContentStream.CopyTo(fileStream);

            return Ok();
        }
        catch (FSException ex)
        {
            return BadRequest(ex);
        }
        finally
        {
            // This runs on success, on a 400 and on any exception that escapes, so neither stream
            // is left open after the request.
            formFileContentStream?.Close();
            fileStream?.Close();
        }
    }

    [HttpGet("DownloadFile")]
    public ActionResult DownloadFileFromServer()
    {
        try
        {
            var request = new CPFileSystemRequestProcessor(Request);
            var targetFilePath = KeptInTempDirectory(request.GetValue("TargetFilePath"));
            
            // File.OpenRead throws its own I/O exceptions rather than FSException, so a missing
            // file does not produce the 400 from the catch below.
            var stream = System.IO.File.OpenRead(targetFilePath);

            return new FileStreamResult(stream, "application/octet-stream");
        }
        catch (FSException ex)
        {
            return BadRequest(ex);
        }
    }

    [HttpPost("CopyFile")]
    public ActionResult CopyFileServer()
    {
        try
        {
            var request = new CPFileSystemRequestProcessor(Request);
            var targetFilePath = KeptInTempDirectory(request.GetValue("TargetFilePath"));
            // Both the source and the destination are checked, so a copy cannot leave or enter
            // disallowed locations on a cloud deployment.
            var targetDestinationFilePath = KeptInTempDirectory(request.GetValue("TargetDestinationPath"));

            // A new CPFileSystemDetails is created for each request, and the provider and
            // connection are both taken from it.
            var details = new CPFileSystemDetails();

            var provider = details
                .GetProvider();

            var cpConnection = details
                .GetConnection();

            provider.Copy(cpConnection, targetFilePath, targetDestinationFilePath, false);

            return Ok();
        }
        catch (FSException ex)
        {
            return BadRequest(ex);
        }
    }

    [HttpDelete("DeleteFile")]
    public ActionResult DeleteFileServer()
    {
        try
        {
            var request = new CPFileSystemRequestProcessor(Request);
            var targetFilePath = KeptInTempDirectory(request.GetValue("TargetFilePath"));

            var details = new CPFileSystemDetails();

            var provider = details
                .GetProvider();

            var cpConnection = details
                .GetConnection();

            provider.DeleteFile(cpConnection, targetFilePath);
            return Ok();
        }
        catch (FSException ex)
        {
            return BadRequest(ex);
        }
    }

    [HttpDelete("DeleteFolder")]
    public ActionResult DeleteFolderServer()
    {
        try
        {
            var request = new CPFileSystemRequestProcessor(Request);
            var targetFilePath = KeptInTempDirectory(request.GetValue("TargetFilePath"));
            // RecursiveAction is parsed with bool.Parse, which accepts only "true" or "false" in
            // any letter case. Any other value throws FormatException, which the FSException catch
            // does not handle.
            var recursiveOption = request.GetValue("RecursiveAction");

            var details = new CPFileSystemDetails();

            var provider = details
                .GetProvider();

            var cpConnection = details
                .GetConnection();

            provider.DeleteDirectory(cpConnection, targetFilePath, bool.Parse(recursiveOption));
            return Ok();
        }
        catch (FSException ex)
        {
            return BadRequest(ex);
        }
    }

    [HttpPost("GetFileList")]
    public ActionResult<IEnumerable<FSItem>> GetFileListServer()
    {
        try
        {
            var request = new CPFileSystemRequestProcessor(Request);
            var sharedConnectionName = request.GetValue("SharedConnectionName");
            var rootPath = request.GetValue("RootPath");
            // A null list-options result is answered with an empty 400 before any provider or
            // connection is created.
            var listOptions = request.GetListOptions();

            if (listOptions == null)
                return BadRequest();

            var details = new CPFileSystemDetails();

            var provider = details
                .GetProvider();

            // Listing uses a connection built from the named shared connection and root path, not
            // the one GetConnection returns. These two values are passed on as given, without
            // KeptInTempDirectory.
            var cpConnection = details
                .GetFileItemConnection(sharedConnectionName, rootPath);

            var listOfItems = provider.GetList(cpConnection, listOptions);

            return Ok(listOfItems);
        }
        catch (FSException ex)
        {
            return BadRequest(ex);
        }
    }

    [HttpPost("RenameFile")]
    public ActionResult RenameFileServer()
    {
        try
        {
            var request = new CPFileSystemRequestProcessor(Request);
            var targetFilePath = KeptInTempDirectory(request.GetValue("TargetFilePath"));
            var targetDestinationFilePath = KeptInTempDirectory(request.GetValue("TargetDestinationPath"));

            var details = new CPFileSystemDetails();

            var provider = details
                .GetProvider();

            var cpConnection = details
                .GetConnection();

            provider.Rename(cpConnection, targetFilePath, targetDestinationFilePath);
            return Ok();
        }
        catch (FSException ex)
        {
            return BadRequest(ex);
        }
    }

    [HttpPost("CreateFolder")]
    public ActionResult CreateFolderServer()
    {
        try
        {
            var request = new CPFileSystemRequestProcessor(Request);
            var targetDestinationFilePath = KeptInTempDirectory(request.GetValue("TargetDestinationPath"));

            var details = new CPFileSystemDetails();

            var provider = details
                .GetProvider();

            var cpConnection = details
                .GetConnection();

            provider.CreateFolder(cpConnection, targetDestinationFilePath);
            return Ok();
        }
        catch (FSException ex)
        {
            return BadRequest(ex);
        }
    }

    [HttpGet("GetFileItem")]
    public ActionResult<FSItem> GetFileItemServer()
    {
        try
        {
            var request = new CPFileSystemRequestProcessor(Request);
            var targetFilePath = KeptInTempDirectory(request.GetValue("TargetFilePath"));
            var sharedConnectionName = request.GetValue("SharedConnectionName");
            var rootPath = request.GetValue("RootPath");

            var details = new CPFileSystemDetails();

            var provider = details
                .GetProvider();

            var cpConnection = details
                .GetFileItemConnection(sharedConnectionName, rootPath);

            // The returned FSItem is converted implicitly to ActionResult<FSItem> and sent as a
            // 200 body.
            return provider.GetItem(cpConnection, targetFilePath);
        }
        catch (FSException ex)
        {
            return BadRequest(ex);
        }
    }

    [HttpGet("GetStatus")]
    public ActionResult<bool> GetStatus()
    {
        try
        {
            return Ok(true);
        }
        catch (FSException ex)
        {
            return BadRequest(ex);
        }
    }

    /// <summary>
    /// A cloud deployment keeps the server's local files in its temp directory, as its file writers do
    /// (FileWriterBase.VerifyFilePath): a path that resolves outside it is refused.
    /// </summary>
    private static string KeptInTempDirectory(string path)
    {
        // The separator is appended so that a prefix match requires a whole directory name. With a
        // temp directory of /tmp/app, the path /tmp/app2/x does not start with /tmp/app/ and is
        // refused, while /tmp/app/x is kept.
        var directory = Path.GetFullPath(TempFileManager.TempDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

        // GetFullPath resolves ".." segments before the comparison, so /tmp/app/../etc/x is
        // checked as /etc/x. The comparison ignores letter case. Outside a cloud deployment, no
        // check is made.
        if (JaldaLinContext.IsCloudDeployment && !Path.GetFullPath(path).StartsWith(directory, StringComparison.OrdinalIgnoreCase))
            throw new FSException(Strings.LocalFileAccessNotAllowed);

        // The caller's original string is returned, not its resolved full form.
        return path;
    }
}
