/*
 * Serves file downloads from the publishing file provider. StartTask refuses when downloads are
 * switched off in the file upload settings or when the path is null or empty. Otherwise Download
 * URL-decodes the path, maps it through the host's download lookup for the calling user to an
 * absolute path, and returns the file as a stream response. Any exception, including the not-found
 * one thrown by the lookup, is caught and recorded in the result instead of propagating.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using System.Net;
using Selmerel.ApiFramework.Services;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ApiFramework
{
    public class EndpointFileDownloadProcessor : FileActionProcessorBase
    {
        public EndpointFileDownloadProcessor(IServerComponentHost host) : base(host)
        {
        }

        protected override EndpointResult StartTask(SerializableHttpContext context, string path)
        {
            EndpointResult epResult = new();

            if (!Properties.FileUploadSettings.EnableDownload)
            {
                epResult.SetDisabledByAdmin(Strings.FileDownloadIsDisabled);
                return epResult;
            }

            if (string.IsNullOrEmpty(path))
            {
                epResult.SetBadRequest();
                return epResult;
            }

            return Download(epResult, context, path);
        }

        private EndpointResult Download(EndpointResult epResult, SerializableHttpContext context, string downloadPath)
        {
            try
            {
                // Decoding turns escaped characters such as %20 back into spaces before the
                // lookup.
                var path = WebUtility.UrlDecode(downloadPath);
                var filePath = GetPathFromLookup(path, context);
                var file = PubFileProvider.Download(filePath);

                epResult.SetStreamResponse(file, "multipart/form-data", filePath);
            }
            catch (Exception e)
            {
                epResult.SetException(e);
            }

            return epResult;
        }

        public string GetPathFromLookup(string downloadPath, SerializableHttpContext context)
        {
            var user = context.UserName;
            var file = Host.GetDownloadInfo(downloadPath, user);
            if (file is null)
            {
                throw new SelmerelApiNotFoundException(string.Format(Strings.CouldNotFindFileInPubDirectory, downloadPath));
            }

            return file.AbsolutePath;
        }
    }
}
