/*
 * Database layout whose query is the stored SQL text itself: GetSql returns it unchanged, and the
 * verification and table comparison overrides do nothing, so they add no messages.
 */
using Selmerel.Core;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
	[DebuggerTypeProxy(typeof(DbLayoutDebugView))]
	public class SqlQueryLayout : DbLayout
	{
		public string SqlStatement { get; set; }

		public override string GetSql()
		{
			return SqlStatement;
		}

		public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
		}

		protected override bool VerifyTable(VerificationContext context)
		{
			return true;
		}

		public override void CompareWithTable(LayoutVerificationContext context, int contextIndex, object contextType)
		{
		}

		public override BaseLayout Clone()
		{
			var newLayout = new SqlQueryLayout();
			newLayout.Fill(this);
			return newLayout;
		}

		internal override void Fill(BaseLayout obj)
		{
			// The base fills the shared members first. The SQL text, a new DatabaseInfo built from
			// the source's, and the primary key names are copied only from another SqlQueryLayout,
			// and the keys are appended to any already present.
			base.Fill(obj);
			if (!(obj is SqlQueryLayout srcLayout))
				return;
			SqlStatement = srcLayout.SqlStatement;
			ReaderOptions.DbInfo = new DatabaseInfo(srcLayout.DbInfo);

			foreach (string key in srcLayout.PrimaryKey)
				PrimaryKey.Add(key);
		}
	}
}
