/*
 * Handles file uploads and downloads under /api/files through the PublishingController base, whose
 * Execute runs the processor list named by the RequestProcessorListType it is given. Both actions
 * move onto the thread pool with Task.Run before calling Execute. Download stores the decoded path
 * in the base's FilePath first, so that value is already set when the download processors run.
 */
using System.Threading.Tasks;
using System.Web;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.HttpContext;
using MassTransit;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;


namespace Selmerel.TransferServiceSkeleton.Controllers;

[Route("api/files")]
[ApiController]
public class FileActionController : PublishingController
{
    protected override string Prefix => "/api/files/";
 
    /// <summary>
    /// Reading this property always throws, and each action here passes its list type to Execute
    /// explicitly.
    /// </summary>
    protected override RequestProcessorListType ProcessorListType => 
        throw new Exception();
    
    public FileActionController(IProvidesHost tenantService,
        IRequestPreprocessors requestPreprocessors,
        Microsoft.AspNetCore.Http.HttpContextAccessor httpContextAccessor,
        IRequestClient<HttpRequestQueueMessage> requestClient,
        ServiceProvider serviceProvider) : base(
        tenantService,
        requestPreprocessors,
        httpContextAccessor,
        requestClient,
        serviceProvider)
    {
        
    }

    [HttpPost]
    [DisableRequestSizeLimit]
    public async Task<IActionResult> Upload()
    {
        return await Task.Run(UploadFile);
    }

    private async Task<IActionResult> UploadFile()
    {
        return await Execute(RequestProcessorListType.FileUpload);
    }

    [HttpGet("{path}")]
    public async Task<IActionResult> Download(string path)
    {
        return await Task.Run(() => DownloadFile(path));
    }

    private async Task<IActionResult> DownloadFile(string path)
    {
        // HttpUtility.UrlDecode turns %xx escapes into characters and '+' into a space, so "a%2Fb"
        // becomes "a/b".
        FilePath = HttpUtility.UrlDecode(path);
         
        return await Execute(RequestProcessorListType.FileDownload);
    }
}
