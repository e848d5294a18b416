/*
 * Accepts multipart form uploads and publishes each file through the publishing file provider.
 * StartTask returns a disabled result when uploads are switched off. Otherwise Upload saves every
 * form file and reports the collected URLs, or returns bad request when the body is not form
 * content. Each file's expiry and access level come from the optional TimeToLive and
 * AccessPermission request headers. Without them they fall back to the server's configured expiry
 * hours and the enum default.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using static Selmerel.Localization.Localizable;
using Microsoft.AspNetCore.Http;

namespace Selmerel.ApiFramework
{
    public class EndpointFileUploadProcessor : FileActionProcessorBase
    {
        public EndpointFileUploadProcessor(IServerComponentHost host) : base(host)
        {
        }

        protected override EndpointResult StartTask(SerializableHttpContext context, string filePath)
        {
            EndpointResult epResult = new();

            if (!Properties.FileUploadSettings.EnableUpload)
            {
                epResult.SetDisabledByAdmin(Strings.FileUploadIsDisabled);
                return epResult;
            }

            return Upload(context, epResult);
        }

        private EndpointResult Upload(SerializableHttpContext context, EndpointResult epResult)
        {
            var uploads = new FileUploadList();

            if (context.Request.HasFormContentType)
            {
                // The local function runs synchronously for each file despite its name. Each file
                // gets its own DownloadPathInfo, so the upload time stamp is taken per file.
                context.Request.Form.Files.ForEach(file => SaveFileAsync((FormFile)file));

                void SaveFileAsync(FormFile file)
                {
                    var downloadPath = GetDownloadPathInfo(context);
                    var webUrl = PubFileProvider.Upload(file.OpenReadStream(), file.FileName, downloadPath);
                    // Records the form field name, the returned URL, the permission's description
                    // text and the expiry hours for the response.
                    uploads.Add(file.Name, webUrl, downloadPath.AccessPermission.GetDescription(),
                        downloadPath.TimeToLiveHours);
                }

                epResult.SetUploadedResponse(uploads);

                return epResult;
            }

            epResult.SetBadRequest();

            return epResult;
        }

        private DownloadPathInfo GetDownloadPathInfo(SerializableHttpContext context)
        {
            return new DownloadPathInfo
            {
                TimeToLiveHours = GetTimeToLive(context),
                AccessPermission = GetPermission(context),
                UploadedBy = context.UserName,
                UploadDtTm = DateTime.Now
            };
        }

        private int GetTimeToLive(SerializableHttpContext context)
        {
            try
            {
                var ttl = Host.ServerProfile
                    .PublishingProperties.FileUploadSettings.FileExirationHours;

                // A header of "48" gives 48 hours. A non-numeric value makes Convert.ToInt32
                // throw, and any failure in this block surfaces as an invalid-TTL exception.
                return context.Request.Headers.TryGetValue("TimeToLive", out var timeToLive)
                    ? Convert.ToInt32(timeToLive)
                    : ttl;
            }
            catch (Exception)
            {
                throw new Exception(Strings.InvalidTTL);
            }
        }

        private FileAccessPermission GetPermission(SerializableHttpContext context)
        {
            if (!context.Request.Headers.TryGetValue("AccessPermission", out var permission))
            {
                return default;
            }

            var value = permission.ToString();
            // The header holds the permission's description text, not its numeric value, and is
            // mapped back to the matching enum member.
            return (FileAccessPermission)EnumProcessor.GetValueForDescription(typeof(FileAccessPermission), value);
        }
    }
}
