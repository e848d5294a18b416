/*
 * Looks up, saves, updates and deletes Glossary rows, with each method opening its own connection
 * for its call. Most lookups pass a GlossaryFilter to the inherited Query and take either all
 * matches or the first. GetGlossaryItemByTerms instead builds a SqlQuery whose WHERE clause joins
 * one equality test per term with OR. Save and update return the row reread by Id through
 * GetGlossaryItemById, which opens a second connection.
 */
using Selmerel.Core;
using System.Collections.Generic;
using Selmerel.Oql;
using System.Linq;

namespace Selmerel.Transfer
{
    public class GlossaryPersister : HostDbPersisterWithParams<Glossary>
    {
        public GlossaryPersister(ICreatesConnection host) : base(host, false, false, true)
        {
        }

        /// <summary>
        /// This Method Return list of All glossaries available in Glossary Tables
        /// </summary>
        public List<Glossary> GetAllGlossaryItem()
        {
            using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);

            // A filter with no values set is used to fetch every row.
            var filter = new GlossaryFilter();

            return Query(filter, connection).ToList();
        }

        public IEnumerable<Glossary> GetGlossaryItemByTerms(IEnumerable<string> terms)
        {
            SqlExpression BuildExpression()
            {
                // The OR chain is built left-nested: each pass stores the new term test as the
                // Right of the pending node, then wraps that node as the Left of a new OR node
                // whose Right is still empty.
                var buildExpression = true;
                SqlBinaryOperator expression = new ();
                foreach (var term in terms)
                {
                    // Each term becomes a string constant in its own equality comparison.
                    var searchParameter = new SqlConstant(term, DataType.String);
                    var left = new SqlColumn("GlossaryTerm");
                    var sqlExpression = new SqlBinaryOperator(left, searchParameter, SqlBinaryOperatorType.Equal);

                    if (buildExpression)
                    {
                        buildExpression = false;
                        expression = new SqlBinaryOperator()
                        {
                            Left = sqlExpression,
                            Operator = SqlBinaryOperatorType.Or
                        };
                    }
                    else
                    {
                        expression.Right = sqlExpression;
                        expression = new SqlBinaryOperator()
                        {
                            Left = expression,
                            Operator = SqlBinaryOperatorType.Or
                        };
                    }
                }

                // For example, terms a, b and c give ((a OR b) OR c) as the Left of a final node
                // whose Right is empty; a single term gives just its own equality test.
                return expression.Left;
            }

            SqlQuery query = new()
            {
                Select = new SqlSelect()
            };
            query.Select.AddStar();
            // The table and its alias are both named Glossary.
            query.From = new SqlFrom("Glossary", "Glossary");

            SqlExpression expression = BuildExpression();

            query.Where = new SqlWhere() { Expression = expression };

            using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
            return RunQuery(query, connection);
        }

        /// <summary>
        /// Fetches a Glossary item by its Term and Domain
        /// </summary>
        public Glossary GetGlossaryItemByTermAndDomain(string term, string domain)
        {
            var filter = new GlossaryFilter()
            {
                GlossaryTerm = term,
                Domain = domain,
            };

            using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
            // Returns the first glossary with both this term and this domain, or null when none
            // matches.
            return Query(filter, connection).FirstOrDefault();
        }

        public Glossary GetGlossaryItemById(long id)
        {
            var filter = new GlossaryFilter();

            filter.Id = id;

            using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);

            return Query(filter, connection).FirstOrDefault();
        }

        /// <summary>
        /// Deletes a specific Glossary item from Glossary Table
        /// </summary>
        public int DeleteGlossaryItem(Glossary GlossaryItem)
        {
            using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
            // Returns the value reported by the inherited Delete.
            return Delete(GlossaryItem, connection);

        }

        /// <summary>
        /// Updates a Specific Glossary item in Glossary Table
        /// </summary>
        public Glossary UpdateGlossaryItem(Glossary GlossaryItem)
        {
            using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
            Update(GlossaryItem, connection);

            // The item returned is reread by Id on a new connection, so it shows what was stored
            // rather than the object passed in.
            return GetGlossaryItemById(GlossaryItem.Id);
        }

        /// <summary>
        /// Saves a Glossary item into Glossary table
        /// </summary>
        public Glossary SaveGlossaryItem(Glossary GlossaryItem)
        {
            using var connection = CreateAndOpenConnection(HostConnectionUsage.WriteWait);
            Save(GlossaryItem, connection);

            // The item is reread by GlossaryItem.Id after Save and returned.
            return GetGlossaryItemById(GlossaryItem.Id);
        }
    }
}
