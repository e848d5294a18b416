/*
 * Pairs a DatabaseInfo in use with an optional replacement. The collection matches entries by
 * comparing GetDetail(true) strings and returns the replacement for a given info. Refresh rebuilds
 * the list from an object's current infos while keeping the mappings already made.
 */
namespace Selmerel.Core
{
	[Serializable]
	public class DatabaseInfoMap
	{
		public DatabaseInfo CurrentInfo;
		public DatabaseInfo NewInfo;

		public DatabaseInfoMap()
		{
		}

        public DatabaseInfoMap(DatabaseInfo currentInfo, DatabaseInfo newInfo)
		{
            CurrentInfo = currentInfo;
            NewInfo = newInfo;
		}
	}

	[Serializable]
	public class DatabaseInfoMapCollection : List<DatabaseInfoMap>
	{
	    public DatabaseInfoMapCollection()
	    {
	    }

        public DatabaseInfoMapCollection(IEnumerable<DatabaseInfoMap> items) : base(items)
        {
        }

        public DatabaseInfoMapCollection(DatabaseInfo[] infos)
		{
			foreach(DatabaseInfo dbInfo in infos)
			{
				Add(new DatabaseInfoMap(dbInfo, null));
			}
		}

		public DatabaseInfo GetReplacement(DatabaseInfo dbInfo)
		{
			string detail = dbInfo.GetDetail(true);

			foreach(DatabaseInfoMap map in this)
			{
                // The first entry with an equal detail string decides the result. A null NewInfo
                // means no replacement, so the input itself is returned.
                if (map.CurrentInfo.GetDetail(true) == detail)
                {
                    if (map.NewInfo == null)
                        return dbInfo;

                    // The result is a new DatabaseInfo built from NewInfo, with a TableInfo built
                    // from the caller's, so the table target carries over to the replacement
                    // connection.
                    return new DatabaseInfo(map.NewInfo) { TableInfo = new TableInfo(dbInfo.TableInfo) };
                }
			}

			return dbInfo;
		}
	
		private DatabaseInfoMap GetForCurrentInfo(DatabaseInfo info)
		{
			foreach(DatabaseInfoMap map in this)
			{
                if (map.CurrentInfo.GetDetail(true) == info.GetDetail(true)) 
                {
                    return map;   
                }	            
			}

			return null;
		}

        public void Refresh(ISupportsReplaceDbInfo obj)
		{
			// The old entries are copied out before Clear, because the lookups below still need
			// them.
			DatabaseInfoMapCollection oldMap = new DatabaseInfoMapCollection(this);

			Clear();

			foreach(DatabaseInfo dbInfo in obj.GetDbInfos())
			{
				DatabaseInfoMap existingInfo = oldMap.GetForCurrentInfo(dbInfo);
				
				if(existingInfo != null)
				{
					Add(existingInfo);
				}
				else
				{
					Add(new DatabaseInfoMap(dbInfo, null));
				}
			}
		}
	}
}
