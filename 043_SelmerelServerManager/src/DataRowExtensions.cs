/*
 * Rebuilds a ClientCertificate from a grid row, reading the cells by the column names
 * ClientCertificateControl creates.
 */
using System.Data;
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public static class DataRowExtensions
    {
        /// <summary>
        /// A cell whose value is null yields null; the other properties keep their defaults.
        /// </summary>
        public static ClientCertificate ToClientCertificate(this DataGridViewRow row)
        {
            return new ClientCertificate{
                Issuer = row.Cells["Issuer"].Value?.ToString(),
                CertificateFilePath = row.Cells["Certificate filepath"].Value?.ToString(),
                CertificateKeyFilePath = row.Cells["Key filepath"].Value?.ToString(),
                Domain = row.Cells["Domain"].Value?.ToString()
            };
        }
    }
}
