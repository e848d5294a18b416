/*
 * Wraps the DatabaseInfo given at construction and exposes file, acknowledgment and query methods.
 * As written, the methods that return numbers give 0, the query methods yield empty sequences, and
 * the others perform no work.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Edi
{
    public class EdiFileServer
    {
        /// <summary>
        /// Stored by the constructor; none of the methods shown read it.
        /// </summary>
        private DatabaseInfo DbInfo;

        public EdiFileServer(DatabaseInfo dbInfo)
        {
            this.DbInfo = dbInfo;
        }

        public long AddFile(string filePath, long partnerId, EdiFileTypes fileType, EdiFileDirectionTypes direction)
        {
            return 0;
        }

        public void DeleteFile(long partnerId)
        {
        }

        public void SendFile(long fileId)
        {
        }

        public void ExtractFile(long fileId, string filePath)
        {
        }

        public void ReplaceFileText(long fileId, string filePath)
        {
        }

        public long GenerateAck(long fileId, EdiAckType type, string ackFilePath)
        {
            return 0;
        }

        public void ApplyAck(long ackFileId, long fileId)
        {
        }

        public IEnumerable<EdiPartnerInfo> QueryPartners()
        {
            yield break;
        }
        public IEnumerable<EdiFileAction> QueryFileActions(EdiFileActionFilter filter)
        {
            yield break;
        }

        public IEnumerable<EdiTxn> QueryTxns(EdiTxnFilter filter)
        {
            yield break;
        }

        public IEnumerable<EdiTxnAck> QueryAckTxns(EdiTxnAckFilter filter)
        {
            yield break;
        }

        public IEnumerable<EdiFile> QueryFiles(EdiFileFilter filter)
        {
            yield break;
       }
    }
}
