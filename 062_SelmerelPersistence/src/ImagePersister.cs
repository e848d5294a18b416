/*
 * Moves binary column data between one database row and a file, a stream, or a binary reader or
 * writer. Each WriteImage overload wraps its source in a BinaryReader and ends in the base class's
 * WriteImage. That call receives a WHERE clause built from the primary key and the table named in
 * the key's metadata. ReadImage mirrors this, with a BinaryWriter as the target. An IOException
 * raised inside the file and stream overloads becomes a CPPersistenceException with a localized
 * message.
 */
using System;
using System.Data;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Persistence
{
    public class ImagePersister : ImagePersisterBase
    {
        private readonly DatabaseInfo _dbInfo;

        /// <summary>
        /// The connection and transaction go to the base class, and the DatabaseInfo is kept here
        /// to build the primary key condition.
        /// </summary>
        public ImagePersister(DatabaseInfo dbInfo, IDbConnection connection,
            IDbTransaction transaction) : base(dbInfo, connection, transaction)
        {
            _dbInfo = dbInfo;
        }

        public ImagePersister(DatabaseInfo dbInfo, IDbConnection connection) : base(dbInfo, connection)
        {
            _dbInfo = dbInfo;
        }

        public void WriteImage(CPPrimaryKey pk, string filePath, string columnName)
        {
            try
            {
                using Stream stream = CPFileStream.CreateRead(filePath, null);
                using var reader = new BinaryReader(stream, ArraySerializer.DefaultEncoding);
                WriteImage(pk, reader, columnName);
            }
            catch (IOException ex)
            {
                throw new CPPersistenceException(
                    String.Format(Localizable.Messages.ErrorOpeningFileP0_P11.Text, filePath, ex.Message), ex);
            }
        }

        /// <summary>
        /// Disposing the BinaryReader also closes the caller's stream, so the stream can't be
        /// reused after this call.
        /// </summary>
        public void WriteImage(CPPrimaryKey pk, Stream stream, string columnName)
        {
            try
            {
                using var reader = new BinaryReader(stream, ArraySerializer.DefaultEncoding);
                WriteImage(pk, reader, columnName);
            }
            catch (IOException ex)
            {
                throw new CPPersistenceException(
                    String.Format(Localizable.Messages.ErrorReadingStream_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// The target row is addressed only by the primary key's WHERE clause and the key's table
        /// name.
        /// </summary>
        public void WriteImage(CPPrimaryKey pk, BinaryReader reader, string columnName)
        {
            base.WriteImage(BaseSqlBuilder.GetPrimaryKeyWhere(pk, _dbInfo), 
                            pk.Meta.TableName, reader, columnName);
        }

        public void ReadImage(CPPrimaryKey pk, string filePath, string columnName)
        {
            try
            {
                using Stream stream = CPFileStream.CreateWrite(filePath, null);
                using var writer = new BinaryWriter(stream, ArraySerializer.DefaultEncoding);
                ReadImage(pk, writer, columnName);
            }
            catch (IOException ex)
            {
                throw new CPPersistenceException(
                    String.Format(Localizable.Messages.CannotOpenOrCreateFileP0_P1.Text, filePath, ex.Message), ex);
            }
        }

        /// <summary>
        /// As with WriteImage, disposing the BinaryWriter flushes it and closes the caller's
        /// stream.
        /// </summary>
        public void ReadImage(CPPrimaryKey pk, Stream stream, string columnName)
        {
            try
            {
                using var writer = new BinaryWriter(stream, ArraySerializer.DefaultEncoding);
                ReadImage(pk, writer, columnName);
            }
            catch (IOException ex)
            {
                throw new CPPersistenceException(
                    String.Format(Localizable.Messages.ErrorReadingImage_P0.Text, ex.Message), ex);
            }
        }

        public void ReadImage(CPPrimaryKey pk, BinaryWriter writer, string columnName)
        {
            base.ReadImage(BaseSqlBuilder.GetPrimaryKeyWhere(pk, DbInfo), 
                           pk.Meta.TableName, writer, columnName);
        }
    }
}
