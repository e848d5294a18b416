/*
 * Rebuilds ClientCertificate objects from grid rows by reading their named columns, for both
 * DataRowView and DataRow. A DBNull cell becomes an empty string through ToString.
 */
using System.Data;

namespace Selmerel.ServerManager
{
    public static class DataRowViewExtensions
    {
        public static Core.ClientCertificate ToClientCertificate(this DataRowView row)
        {
            return new Core.ClientCertificate()
            {
                Issuer = row["Issuer"].ToString(),
                CertificateFilePath = row["Certificate FilePath"].ToString(),
                CertificateKeyFilePath = row["Key filepath"].ToString(),
                Domain = row["Domain"].ToString()
            };
        }
        /// <summary>
        /// Used by the RowDeleting handler, where the event hands over a DataRow rather than a
        /// view; friendly name and expiry are not read.
        /// </summary>
        public static Core.ClientCertificate ToClientCertificate(this DataRow row)
        {
            return new Core.ClientCertificate()
            {
                Issuer = row["Issuer"].ToString(),
                CertificateFilePath  = row["Certificate FilePath"].ToString(),
                CertificateKeyFilePath = row["Key filepath"].ToString(),
                Domain = row["Domain"].ToString()
            };
        }

        /// <summary>
        /// Reads a partner layout, in which the Partner Name column supplies Domain and no key path
        /// column is read; a column name the row lacks makes the indexer throw.
        /// </summary>
        public static Core.ClientCertificate ToPartnersCertificate(this DataRowView rowView)
        {
            DataRow row = rowView.Row;
            return new Core.ClientCertificate()
            {
                Issuer = row["Issuer"]?.ToString(),
                CertificateFilePath = row["Certificate FilePath"]?.ToString(),
                Domain = row["Partner Name"]?.ToString()
            };
        }
    }
}
