/*
 * Maps AppSetting objects to and from rows of the AppSettings table, and moves metadata files
 * between disk and that table's image columns. Field values pass through a CPTopObject:
 * FillCPObjectElements copies object fields into it before a save, and FillObjectElements copies
 * them back after a load. The file transfers build an ImagePersister on the caller's connection
 * and transaction and select the row by Id. They stream the file through a binary reader or writer
 * opened with the ArraySerializer default encoding.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.Login
{
	public class AppSettingPersister : ObjectPersister<AppSetting>
	{
		/// <summary>
		/// Passes "Application Setting" and "AppSettings" to the base persister; the image methods
		/// below name the same AppSettings table directly.
		/// </summary>
		public AppSettingPersister()
			: base("Application Setting", "AppSettings")
		{
		}

		protected override AppSetting CreateObject(CPTopObject cpo)
		{
			return new AppSetting();
		}

		protected override void FillCPObjectElements(CPTopObject cpo, AppSetting obj, IDbConnection connection)
		{
			cpo.SetValue("Version", obj.Version);
			cpo.SetValue("LicenseKey", obj.LicenseKey);
			cpo.SetValue("LicensedToPerson", obj.LicensedToPerson);
			cpo.SetValue("LicensedToCompany", obj.LicensedToCompany);
			cpo.SetValue("FiscalYearFirstMonth", obj.FiscalYearFirstMonth);
		}

		protected override void FillObjectElements(CPTopObject cpo, AppSetting obj, IDbConnection connection)
		{
			obj.Version = (string)cpo.GetValue("Version");
			obj.LicenseKey = (string)cpo.GetValue("LicenseKey");
			obj.LicensedToPerson = (string)cpo.GetValue("LicensedToPerson");
			obj.LicensedToCompany = (string)cpo.GetValue("LicensedToCompany");
			// Convert.ToInt32 is used instead of a cast, so any numeric column type converts and a
			// null value becomes 0.
			obj.FiscalYearFirstMonth = Convert.ToInt32(cpo.GetValue("FiscalYearFirstMonth"));
			_ = (string)cpo.GetValue("ApplicationConfiguration");
		}

		public void SaveMetadataToDatabase(long id, string filePath, IDbConnection connection, IDbTransaction transaction)
		{
			SaveToDatabase(id, filePath, "MetadataImage", connection, transaction);
		}

		/// <summary>
		/// Both save methods share this and differ only in the column name; the using block closes
		/// the file reader even if WriteImage throws.
		/// </summary>
		private void SaveToDatabase(long id, string filePath, string columnName, IDbConnection connection, IDbTransaction transaction)
		{
			ImagePersister imagePersister = new ImagePersister(DbInfo, connection, transaction);
			string where = GetIdWhere(id);
			using (System.IO.BinaryReader reader = GetReader(filePath))
			{
				imagePersister.WriteImage(where, "AppSettings", reader, columnName);
			}
		}

		private System.IO.BinaryReader GetReader(string filePath)
		{
			// Only IOException is wrapped, into a CPPersistenceException whose localized message
			// carries the path and the original message; other exceptions pass through unchanged.
			try
			{
				return new System.IO.BinaryReader(CPFileStream.CreateRead(filePath), ArraySerializer.DefaultEncoding);
			}
			catch (System.IO.IOException ex)
			{
				throw new CPPersistenceException(string.Format(Localizable.Messages.ErrorOpeningImageFile_P0_P1.Text, filePath, ex.Message), ex);
			}
		}

		private System.IO.BinaryWriter GetWriter(string filePath)
		{
			try
			{
				return new System.IO.BinaryWriter(CPFileStream.CreateWrite(filePath), ArraySerializer.DefaultEncoding);
			}
			catch (System.IO.IOException ex)
			{
				throw new CPPersistenceException(string.Format(Localizable.Messages.ErrorOpeningFileP0ForWritingP1.Text, filePath, ex.Message), ex);
			}
		}

		public void SaveCustMetadataToDatabase(long id, string filePath, IDbConnection connection, IDbTransaction transaction)
		{
			SaveToDatabase(id, filePath, "CustMetadataImage", connection, transaction);
		}

		/// <summary>
		/// Public counterpart of SaveToDatabase: reads the named image column of the row with this
		/// Id and writes it to filePath, which GetWriter opens for writing.
		/// </summary>
		public void GetFromDatabase(long id, string filePath, string columnName, IDbConnection connection, IDbTransaction transaction)
		{
			ImagePersister imagePersister = new ImagePersister(DbInfo, connection, transaction);
			string where = GetIdWhere(id);
			using (System.IO.BinaryWriter writer = GetWriter(filePath))
			{
				imagePersister.ReadImage(where, "AppSettings", writer, columnName);
			}
		}

		public void GetMetadataFromDatabase(long id, string filePath, IDbConnection connection, IDbTransaction transaction)
		{
			GetFromDatabase(id, filePath, "MetadataImage", connection, transaction);
		}

		public void GetCustMetadataFromDatabase(long id, string filePath, IDbConnection connection, IDbTransaction transaction)
		{
			GetFromDatabase(id, filePath, "CustMetadataImage", connection, transaction);
		}

		private string GetIdWhere(long id)
		{
			// The id is a long, so the clause holds only digits; for example, id 42 gives " WHERE
			// Id = 42 ", padded with spaces on both sides.
			return string.Format(" WHERE Id = {0} ", id);
		}
	}
}
