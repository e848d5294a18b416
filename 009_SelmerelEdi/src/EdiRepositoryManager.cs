/*
 * Locates each dialect's system repository file and builds an EdiRepository for it, failing early
 * when that file is missing.
 */
using System;
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.Edi
{
	public static class EdiRepositoryManager
	{
		public static EdiRepository Get(string dialect, string customRepository)
		{
			string systemDbPath = GetDialectRepositoryPath(dialect);
            if (!FilePath.FileExists(systemDbPath))
			{
				throw new CPException(string.Format(Localizable.Messages.EDIRepositoryNotFound.Text, dialect));
            }

			return new EdiRepository(systemDbPath, customRepository, dialect);
		}

		public static string GetDialectRepositoryPath(string dialect)
		{
			// For "X12" this is "X12.Edi" in the application base directory.
			return FilePath.Combine(AppDomain.CurrentDomain.BaseDirectory, dialect + ".Edi");
		}
	}
}
