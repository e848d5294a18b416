using System.Collections.Generic;
namespace Selmerel.Core
{

	[Serializable()]

	public class PersistableFilterBase:IPersistableFilter
    {
		#region Constructor

		public PersistableFilterBase(PersistableFilterBase filter)
		{
			// OrderBy entries are shared with the source, not cloned. A null filter throws.
			OrderByList.AddRange(filter.OrderByList);

			WhereClause = filter.WhereClause;

			StartAt = filter.StartAt;

			MaxItems = filter.MaxItems;
		}

		public PersistableFilterBase()
		{
		}

		#endregion

		#region Public Properties
		public List<OrderBy> OrderByList { get; set; } = new List<OrderBy>();
		public string WhereClause { get; set; }
		public int StartAt { get; set; }
		public int MaxItems { get; set; }
		#endregion

		#region Public Methods
		public void SetNameFilter(string value)
		{
			// Replaces any earlier WhereClause. Single quotes are doubled for the SQL literal:
			// it's becomes "Name"='it''s', and null gives "Name"=''. The column is quoted, as the
			// repository's tables name it ("Name"), so that PostgreSQL does not fold it to name.
			this.WhereClause = "\"Name\"='" + value?.Replace("'", "''") + "'";
		}

		public void SetIdFilter(long id)
		{
			// Replaces any earlier WhereClause; id 42 gives "Id" = 42, the column quoted as for the name.
			this.WhereClause = $"\"Id\" = { id}";
		}
		#endregion

	}
}
