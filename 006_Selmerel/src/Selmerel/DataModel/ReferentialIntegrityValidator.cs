/*
 * Finds child rows whose foreign key values match no parent row, for every relationship in the
 * model. One existence query is built and run per relationship, and the relationships are checked
 * concurrently. Each relationship with orphans gets an error trace item that carries the SQL used.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.DataModel
{
	public class ReferentialIntegrityValidator : ModelDataValidator
	{
		private const string PARENT = "PARENT";
		private const string CHILD = "CHILD";

		public ReferentialIntegrityValidator(IDataModelInfo modelInfo, ModelDataValidationOptions options)
			: base(modelInfo, options) 
		{
		}

		/// <summary>
		/// Worker exceptions arrive wrapped in AggregateException and are rethrown as
		/// DbModelException. Cancellation through CancelToken is reported as a trace item instead
		/// of being thrown.
		/// </summary>
		protected override void PerformValidation()
		{
			try
			{
				ParallelOptions parallelOptions = new ParallelOptions
				{
					CancellationToken = CancelToken,
					MaxDegreeOfParallelism = Environment.ProcessorCount
				};

				Parallel.ForEach(Model.Relationships.Cast<IDbRelationship>(), parallelOptions, CheckReferentialIntegrity);
			}
			catch (AggregateException ex)
			{
				throw new DbModelException(ex.Message, ex);
			}
			catch (OperationCanceledException)
			{
				WriteTraceItem("Validation was cancelled.", string.Empty, TraceSeverity.Error);
			}
		}

		public void CheckReferentialIntegrity(IDbRelationship relship)
		{
			try
			{
				// TOP 1 stops the scan at the first orphan, so any non-null scalar means at least
				// one orphan exists.
				SqlQuery query = BuildOrphanChildrenQuery(relship, true);
				string sql = DbInfo.GenerateSql(query);
				object result = Provider.ExecuteScalar(sql, DbInfo);

				if (result != null)
				{
					string message = string.Format("For relationship {0} between {1} and {2}, {3} contains foreign key values for which there are no records in {1}.", 
						relship.ParentObjectName + "->" + relship.ChildObjectName, relship.ParentObjectName, relship.ChildObjectName, relship.ChildObjectName);

					WriteTraceItem(message, sql, TraceSeverity.Error);
				}
			}
			catch (DbProviderException ex)
			{
				throw new DbModelException(ex.Message, ex);
			}
		}

		/// <summary>
		/// For a two-field relationship this builds SELECT DISTINCT c1, c2 FROM child CHILD WHERE
		/// c1 = c1 AND c2 = c2 AND NOT EXISTS (SELECT 'x' FROM parent PARENT WHERE p1 = c1 AND p2 =
		/// c2).
		/// </summary>
		private SqlQuery BuildOrphanChildrenQuery(IDbRelationship relship, bool addTop1 = false)
		{
			var parent = Model.MetaObjects[relship.ParentObjectName];
			var child = Model.MetaObjects[relship.ChildObjectName];

			var query = new SqlQuery(new TableInfo(child.TableName, child.TableSchema), CHILD)
			{
				Select = { Distinct = new SqlDistinct() }
			};

			if (addTop1)
			{
				query.Topn = new SqlTopn(1);
			}

			// The PARENT and CHILD aliases let this subquery refer to the outer child row, which
			// makes it correlated.
			var beef = new SqlQuery(new TableInfo(parent.TableName, parent.TableSchema), PARENT);
			beef.Select.AddConstantColumn("x");

			foreach (IDbRelationshipField field in relship.Fields.Cast<IDbRelationshipField>())
			{
				query.Select.AddColumn(field.ChildColumnName);

				// A column compared with itself is not true for NULL, so child rows with a NULL key
				// part are left out, as the database does not enforce such keys.
				query.Where.AddBinaryExpression(
						new SqlColumn(field.ChildColumnName, CHILD), 
						new SqlColumn(field.ChildColumnName, CHILD),
						SqlBinaryOperatorType.Equal);

				beef.Where.AddBinaryExpression(
						new SqlColumn(field.ParentColumnName, PARENT), 
						new SqlColumn(field.ChildColumnName, CHILD),
						SqlBinaryOperatorType.Equal);
			}

			var exists = new SqlExists() { IsNot = true, ExistsQuery = beef };

			// The NOT EXISTS goes in only after the loop, once every key pair has been added to
			// the subquery.
			query.Where.AddExpression(exists, SqlBinaryOperatorType.And);
			return query;
		}
	}
}
