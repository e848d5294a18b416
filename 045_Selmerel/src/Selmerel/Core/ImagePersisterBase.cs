/*
 * Streams binary data between a file and one image column of a table in 64 KB chunks, using T-SQL.
 * WriteImage first calls GetPointer, which sets the column to 0x0 and fetches its TEXTPTR, and
 * then sends each chunk with UPDATETEXT at a growing offset. ReadImage selects the column with
 * sequential access and copies it out through CopyLongData. Database, provider and I/O errors are
 * rethrown as CPException with a localized message.
 */
using System.Data;
using System.Data.Common;
using System.IO;
using static Selmerel.Localization.Localizable;


namespace Selmerel.Core
{
	public class ImagePersisterBase
	{
		private const int BufferSize = 64 * 1024;

		public ImagePersisterBase(DatabaseInfo dbInfo, IDbConnection connection)
		{
			DbInfo = dbInfo;
			Connection = connection;
		}

		public DatabaseInfo DbInfo { get; }
		public IDbConnection Connection { get; }
		/// <summary>
		/// Set only by the three-argument constructor; while it stays null, WriteImage creates its
		/// command without a transaction.
		/// </summary>
		public IDbTransaction Transaction { get; }
		protected IDbProvider Provider => CPMetaModel.Instance.DataProvider;

		public ImagePersisterBase(DatabaseInfo dbInfo, IDbConnection connection, IDbTransaction transaction)
			: this(dbInfo, connection)
		{
			Transaction = transaction;
		}
      
        public void WriteImage(string whereClause, string tableName, BinaryReader reader, string columnName)
		{
			IDbProvider provider = CPMetaModel.Instance.DataProvider;
			try
			{
				byte[] pointer = GetPointer(whereClause, tableName, columnName);

				// A NULL delete length makes each UPDATETEXT replace everything from @Offset to
				// the end, so the first chunk also removes the 0x0 placeholder.
				string sql = $"UPDATETEXT {tableName}.{columnName} @Pointer @Offset NULL @Bytes";

				using var command = Transaction is null
					? provider.CreateCommand(sql, Connection) :
					provider.CreateCommand(sql, Connection, Transaction);

				DbParameter pPointer = (DbParameter)provider.CreateParameter("@Pointer", CoreDbType.Binary);
				// 16 bytes is the size of a text pointer.
				pPointer.Size = 16;
				IDataParameter pBytes = provider.CreateImageParameter("@Bytes", BufferSize);
				IDataParameter pOffset = provider.CreateParameter("@Offset", SqlDbType.Int);

				command.Parameters.Add(pPointer);
				command.Parameters.Add(pBytes);
				command.Parameters.Add(pOffset);

				pPointer.Value = pointer;
				pOffset.Value = 0;

				byte[] bytes = reader.ReadBytes(BufferSize);
				int offset = 0;

				while (bytes.Length > 0)
				{
					pBytes.Value = bytes;
					command.ExecuteNonQuery();

					// Offsets advance by whole chunks: a 150,000-byte file is written as 65,536
					// bytes at 0, 65,536 at 65,536 and 18,928 at 131,072, and the empty read then
					// ends the loop.
					offset += BufferSize;
					pOffset.Value = offset;

					bytes = reader.ReadBytes(BufferSize);
				}
			}
			catch (DbException ex)
			{
				throw new CPException(string.Format(Messages.ErrorWritingImageToDatabase_P0.Text, ex.Message), ex);
			}
			catch (DbProviderException ex)
			{
				throw new CPException(string.Format(Messages.ErrorWritingImageToDatabase_P0.Text, ex.Message), ex);
			}
			catch (IOException ex)
			{
				throw new CPException(string.Format(Messages.ErrorReadingImageFile_P0.Text, ex.Message), ex);
			}
		}

        public void ReadImage(string whereclause, string tableName, BinaryWriter writer, string columnName)
		{
			var provider = CPMetaModel.Instance.DataProvider;

			try
			{
				var sql = $"select {columnName} from {tableName} {whereclause} ";

				using (var command = provider.CreateCommand(sql, Connection, Transaction))
				{
					using (var reader = provider.ExecuteReader(command, CommandBehavior.SequentialAccess))
					{
						reader.CopyLongData(writer);
					}
				}
			}
			catch (IOException ex)
			{
				throw new CPException(string.Format(Messages.ErrorWritingToImageFile_P0.Text, ex.Message), ex);
			}
			catch (DbProviderException ex)
			{
				throw new CPException(string.Format(Messages.ErrorReadingImageFromDatabase_P0.Text, ex.Message), ex);
			}
			catch (DbException ex)
			{
				throw new CPException(string.Format(Messages.ErrorReadingImageFromDatabase_P0.Text, ex.Message), ex);
			}

		}

		private byte[] GetPointer(string whereClause, string tableName, string columnName)
		{
			try
			{
				var provider = CPMetaModel.Instance.DataProvider;
				
				// Setting the column to 0x0 first gives the row a value that TEXTPTR can point to;
				// both statements run as one batch with the same where clause.
				string sql = $"update {tableName} set {columnName} = 0x0 {whereClause} ";
				sql += $"SELECT @Pointer = TEXTPTR({columnName}) FROM {tableName} {whereClause}\n";

				using var command = provider.CreateCommand(sql, Connection);

				if (Transaction is not null)
				{
					command.Transaction = Transaction;
				}

				var p = (DbParameter)provider.CreateParameter("@Pointer", CoreDbType.Binary);
				p.Size = 16;
				p.Direction = ParameterDirection.Output;
				command.Parameters.Add(p);

				// Zero affected rows means the where clause matched nothing, so there is no
				// pointer to return.
				if (provider.ExecuteNonQuery(command) == 0)
				{
					throw new CPException(string.Format(Messages.NoRecordsWereAffectedWhileUpdatingImageP0.Text, whereClause));
				}

				return (byte[])p.Value;
			}
			catch (DbException ex)
			{
				throw new CPException(string.Format(Messages.ErrorAccessingImageForP0_P1.Text, whereClause, ex.Message), ex);
			}
			catch (DbProviderException ex)
			{
				throw new CPException(string.Format(Messages.ErrorAccessingImageForP0_P1.Text, whereClause, ex.Message), ex);
			}
		}
	}
}
