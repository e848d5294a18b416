/*
 * Builds multipart form content for uploading a client certificate, with one part for the
 * certificate file and one for the key file. A part is added only when its path is not blank, so
 * if both paths are blank the content is empty. Each part streams the file opened with
 * File.OpenRead. The part name is the stream's full path and the file name is the last path
 * segment. The caller owns the returned content, and disposing it also closes the open streams.
 */
using System.Net.Http.Headers;
using Selmerel.Core;

namespace Selmerel.Sdk
{
    public static class GeneralExtensions
    {
        public static MultipartFormDataContent ToMultipartFileFormData(this ClientCertificate certificate)
        {
            var multipartContent = new MultipartFormDataContent();
            if (!string.IsNullOrWhiteSpace(certificate.CertificateFilePath))
            {
                var fileStream = File.OpenRead(certificate.CertificateFilePath);
                var streamContent = new StreamContent(fileStream);
                multipartContent.Add(streamContent, fileStream.Name, Path.GetFileName(certificate.CertificateFilePath));
            }

            if (!string.IsNullOrWhiteSpace(certificate.CertificateKeyFilePath))
            {
                var fileStream = File.OpenRead(certificate.CertificateKeyFilePath);
                var streamContent = new StreamContent(fileStream);
                multipartContent.Add(streamContent, fileStream.Name, Path.GetFileName(certificate.CertificateKeyFilePath));
            }

            return multipartContent;
        }
    }
}
