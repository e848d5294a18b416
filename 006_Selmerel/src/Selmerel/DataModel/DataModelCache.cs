/*
 * Process-wide cache of reverse-engineered data models, keyed by the string that
 * dbInfo.GetDetail(true) returns. The first lookup for a key builds the model with
 * ModelReverseEngineer and stores it, and later lookups return that same instance.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.DataModel
{
	[Serializable]
	public class DataModelCache
	{
		private static DataModelCache _Instance;
		private readonly Dictionary<string, DbDataModel> CachedModels = new Dictionary<string, DbDataModel>();


		private DataModelCache()
		{
		}

		public static DataModelCache Instance
		{
			get
			{
				if (_Instance == null)
					_Instance = new DataModelCache();

				return _Instance;
			}
		}


		public DbDataModel this[DatabaseInfo dbInfo]
		{
			get
			{
				// Two DatabaseInfo values that give the same detail string share one cached model.
				if (!CachedModels.ContainsKey(dbInfo.GetDetail(true)))
					LoadDataModel(dbInfo);

				return CachedModels[dbInfo.GetDetail(true)];
			}
		}


		private void LoadDataModel(DatabaseInfo dbInfo)
		{
			try
			{
				var re = new ModelReverseEngineer(dbInfo);
				var model = re.ReverseEngineer();
				CachedModels[dbInfo.GetDetail(true)] = model;
			}
			catch (Exception ex)
			{
				// The failure is rethrown as CPException with the original message and inner
				// exception; nothing is stored, so the next lookup tries again.
				throw new CPException(ex.Message, ex);
			}

		}
	}
}
