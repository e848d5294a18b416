/*
 * Handles a client certificate upload. A certificate description arrives as XML in the
 * ClientCertificate request header. Form files whose field names equal its certificate or key path
 * are written to the cluster deployment directory, and those paths are replaced with the saved
 * file locations. A save strategy chosen by certificate type then stores the updated certificate.
 * SaveCertificate drives the whole flow, using the server, admin and request given at
 * construction.
 */
using Selmerel.Core;
using Selmerel.TransferServiceSkeleton.CertificateHandlers;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;

namespace Selmerel.TransferServiceSkeleton
{
    public class CertificatesHandler
    {
        /// <summary>
        /// Assigned on each SaveCertificate call from the factory, so it holds the strategy used
        /// most recently.
        /// </summary>
        ICertificateSaveStrategy _SaveStrategy;

        TransferServer Server { get; set; }

        HttpRequest Request { get; set; }

        IServerComponentConfigUiSupport Admin { get; set; }

        public CertificatesHandler(TransferServer server, IServerComponentConfigUiSupport admin, HttpRequest request)
        {
            Admin = admin;
            Server = server;
            Request = request;
        }


        public async Task<Response<ClientCertificate>> SaveCertificate(string certificateType, string as2 = null)
        {
            ClientCertificate certificate = (ClientCertificate)XmlConverter.XmlToClassObject(Request.Headers["ClientCertificate"].ToString(), typeof(ClientCertificate));

            // Files are uploaded before the strategy runs, so the strategy receives saved file
            // paths instead of the form field names.
            await UploadFiles(certificate); 

            _SaveStrategy = CertificateSaverFactory.GetCertificateSaveStrategy(Admin, certificateType);

            return _SaveStrategy.SaveCertificate(certificate, as2);
        }

        private async Task UploadFiles(ClientCertificate certificate)
        {
            foreach (FormFile item in Request.Form.Files)
            {
                var directory = Server.ClusterSettings.DeploymentDirectory?.Path;

                if (!string.IsNullOrEmpty(certificate.CertificateFilePath) && item.Name == certificate.CertificateFilePath)
                    certificate.CertificateFilePath = await SaveFormFile(item, directory);

                if (!string.IsNullOrEmpty(certificate.CertificateKeyFilePath) && item.Name == certificate.CertificateKeyFilePath)
                    certificate.CertificateKeyFilePath = await SaveFormFile(item, directory);
            }
        }

        static async Task<string> SaveFormFile(FormFile item, string directory)
        {
            // GetFileName keeps only the last segment of the client's file name, so 'a/b/cert.pem'
            // is saved as the directory plus 'cert.pem'. FileMode.Create overwrites any existing
            // file with that name.
            var path = System.IO.Path.Join(directory, System.IO.Path.GetFileName(item.FileName));

            using var stream = new System.IO.FileStream(path, System.IO.FileMode.Create);
            await item.CopyToAsync(stream);
            return path;
        }
    }

}
