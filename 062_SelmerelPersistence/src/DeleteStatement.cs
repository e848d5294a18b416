using System;
using System.Collections.Specialized;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Persistence
{
	[Serializable]
	public class DeleteStatement : DMLStatement
	{

        public DeleteStatement()
        { }

		public DeleteStatement(CPObject obj, IDbTransaction transaction, DatabaseInfo dbInfo) : base(dbInfo)
		{
			StatementDom = GetDeleteDom(obj);
            Instance = obj;
			CascadeStatements = BuildCascade(obj, transaction);
		}

		private SqlBase GetDeleteDom(CPObject obj)
		{
			var dom = new SqlDelete();
			dom.Table = new SqlTable(obj.Meta.TableName);
            dom.Where = GetDmlKeyWhereDom(obj);
			return dom;
		}

		#region Cascade Logic

		public StringCollection CascadeStatements = new StringCollection();

		/// <summary>
		/// Collects delete statements for child rows whose relationship deletes the child on
		/// parent delete, walking down through grandchildren.
		/// </summary>
		private StringCollection BuildCascade(CPObject obj, IDbTransaction transaction)
		{
			var cascade = new StringCollection();

			string startObjectWhere = GetPrimaryKeyWhere(obj);; 			// The original where clause will be modified

			foreach (CPRelationship relationship in Selmerel.Core.CPMetaModel.Instance.Relationships)
			{
				if (relationship.ParentObjectName == obj.Meta.Name
				    && relationship.ChildActionOnParentDelete == ChildActionOnParentDelete.DeleteChild)
				{
					GetCascade(startObjectWhere, "", cascade, relationship, transaction);
				}
			}
			return cascade;
		}

		private string GetJoinToParent(CPRelationship relationship)
		{
			// Keeps only the text after the first dot of the parent alias. An alias without a dot
			// is used whole, since IndexOf returns -1.
			int index = relationship.ParentAlias.IndexOf('.'); // Hack to avoid name clashes
			string alias = relationship.ParentAlias.Substring(index + 1);

            string text = " JOIN " + relationship.ParentTableName + " " + alias;

			bool firstField = true;
			foreach (CPRelationshipField field in relationship.Fields)
			{
				if (firstField)
				{
					text += " ON ";
					firstField = false;
				}
				else
				{
					text += "\nAND ";
				}
				text += alias + "." + field.ParentColumnName;
				text += " = ";
				text += relationship.ChildTableName + "." + field.ChildColumnName;
			}

			return text;

		}

		/// <summary>
		/// Each level adds the join to its parent ahead of the joins already built, so the
		/// statement reaches back to the starting object's key condition.
		/// </summary>
		private void GetCascade(string startObjectWhere, string deleteWhereAndJoin, StringCollection cascadeList, CPRelationship relationship, IDbTransaction transaction)
		{
			string SQL = "DELETE ";
			SQL += relationship.ChildTableName;

			string remainder = string.Empty;
			remainder += ("\nFROM " + relationship.ChildTableName + " ");
			remainder += "\n";
			remainder += GetJoinToParent(relationship);
			remainder += "\n";
			remainder += deleteWhereAndJoin;
			remainder += "\n";
			remainder += startObjectWhere;

			// Special case: If the relationship is a self join then we need to be sure that we don't join to ourselves
			// If that is the case then at least one record will exist that doesn't have a parent. 
			// We will test for that condition.
			if (relationship.ChildObjectName == relationship.ParentObjectName)
			{
				string testSQL = "select 'x' " + remainder;
				if (!AreAnyRecords(testSQL, transaction))
				{
					return;
				}
			}


			SQL += remainder;
			cascadeList.Add(SQL);

			// Cascade to children
			string nextWhereJoin = GetJoinToParent(relationship) + " " + deleteWhereAndJoin;
			foreach (CPRelationship rel in Selmerel.Core.CPMetaModel.Instance.Relationships)
			{
				if (rel.ParentObjectName == relationship.ChildObjectName
					&& rel.ChildActionOnParentDelete == ChildActionOnParentDelete.DeleteChild)
				{
					// NOTE: Self joins are OK since we are removing one record on each pass
					GetCascade(startObjectWhere, nextWhereJoin, cascadeList, rel, transaction);
				}
			}

		}
		#endregion


		/// <summary>
		/// Fails when the main delete affects no row, because the record was changed or removed
		/// after it was loaded.
		/// </summary>
		public override int Execute(IDbTransaction transaction)
		{
			// Perform the Cascade first since table records might load with null values on ConvertFromReader()
			DeleteCascade(transaction);
			int rowsUpdated = ExecuteSingleRecord(StatementDom, transaction);
			if (rowsUpdated == 0)
			{
				throw new CPPersistenceException(string.Format(Localization.Localizable.Messages.ObjectP0CouldNotBeDeleted_TheRecordMayHaveBeenModifiedOrDeletedAfterItWasLoaded.Text, Instance.Meta.Name));
			}

			return rowsUpdated;
		}

		private int ExecuteSingleRecord(SqlBase statement, IDbTransaction transaction)
		{
		    using (var command = Provider.CreateCommand(GetSql(statement), transaction.Connection, transaction))
			{
				return Provider.ExecuteNonQuery(command);
			}
		}

		private int ExecuteSingleRecord(string statement, IDbTransaction transaction)
		{
		    using (var command = Provider.CreateCommand(statement, transaction.Connection, transaction))
			{
				return Provider.ExecuteNonQuery(command);
			}
		}

		/// <summary>
		/// Statements were collected parent-first, so running them backwards removes the deepest
		/// descendants before their parents.
		/// </summary>
		private void DeleteCascade(IDbTransaction transaction)
		{
			// Execute the statements in reverse order
			for (int i = (CascadeStatements.Count); i > 0; i--)
			{
				var statement = CascadeStatements[i - 1];
				ExecuteSingleRecord(statement, transaction);
			}
		}
	}
}
