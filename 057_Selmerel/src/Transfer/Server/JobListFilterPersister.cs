/*
 * Persists JobListFilter objects by storing each filter's whole content as XML in one column and
 * rebuilding it on load. It also lists the names of all saved filters. The database provider comes
 * from the shared CPMetaModel instance.
 */
using System.Collections.Generic;
using System.Data;

using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.Transfer.Server
{
	public class JobListFilterPersister : ObjectPersister<JobListFilter>
	{
		private const string STR_Id = "Id";
		private const string STR_Name = "Name";
		private const string STR_JobFilter = "Job Info Filter";
		private const string STR_JobFilter1 = "JobInfoFilter";
		private const string STR_FilterXml = "XmlData";

		public JobListFilterPersister()
			: base(STR_JobFilter, STR_JobFilter1)
		{
			// Turns on the base persister's duplicate check for saved filters.
			ShouldCheckForDuplicate = true;
		}

		public override IDbProvider Provider
		{
			get
			{
				return CPMetaModel.Instance.DataProvider;
			}
		}

		protected override void FillCPObjectElements(CPTopObject cpo, JobListFilter obj, IDbConnection connection)
		{
			base.FillCPObjectElements(cpo, obj, connection);

			// The base class fills the standard columns first, then the filter is serialized into
			// XmlData.
			cpo.SetValue(STR_FilterXml, GetXmlData(obj));
		}

		protected override void FillObjectElements(CPTopObject cpo, JobListFilter obj, IDbConnection connection)
		{
			base.FillObjectElements(cpo, obj, connection);

			string filterXml = (string)cpo.GetValue(STR_FilterXml);
			// CreateObject returns an empty filter, so the values parsed from the XML are copied
			// into it with Fill.
			JobListFilter loadedFilter = GetObjectFromXml(filterXml, null);

			obj.Fill(loadedFilter);
		}

		protected override JobListFilter CreateObject(CPTopObject cpo)
		{
			return new JobListFilter();
		}

		public List<string> GetAllViewNames()
		{
			List<string> allNames = new List<string>();

			try
			{
				// Reads the name column of every row with no filter or ordering; an empty table
				// yields an empty list.
				string sql = string.Format("select name from {0}",
										STR_JobFilter1);

				using (IDbConnection conn = OpenConnection())
				{
					using (IDbCommand com = Provider.CreateCommand(sql, conn, (IDbTransaction)null))
					{
						com.CommandTimeout = DbInfo.CommandTimeOut;
						using (IDataReader reader = Provider.ExecuteReader(com))
						{
							while (reader.Read())
							{
								allNames.Add(reader[0].ToString());
							}
							return allNames;
						}
					}
				}
			}
			catch (DbProviderException e)
			{
				// Provider errors are rethrown as CPObjectPersistenceException with the original
				// kept as the inner exception.
				throw new CPObjectPersistenceException(e.Message, e);
			}
		}
	}
}
