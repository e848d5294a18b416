/*
 * Merges rows from several searches into one ranked table using reciprocal rank fusion. Rows are
 * grouped by SearchBasedOn, and within each group they are sorted by the Ranking column. The row
 * at zero-based position r earns 1/(60 + r + 1). A document is identified by its primary-key
 * values joined with "|", and its scores are summed across groups. The top MaxRetrieveCount
 * documents are rebuilt into a copy of the table's schema, each taking its first matching row,
 * with Ranking renumbered from 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    internal class VectorDbReRanker
    {
        /// <summary>
        /// Position 0 earns 1/61 ≈ 0.01639 and position 1 earns 1/62 ≈ 0.01613, so early positions
        /// differ only slightly.
        /// </summary>
        private const int DefaultRankFactor = 60; // RRF traditional factor of 60
        private readonly VectorSearchOptions _searchOptions;
        private readonly DbLayout _dbLayout;

        public VectorDbReRanker(VectorSearchOptions searchOptions, DbLayout dbLayout)
        {
            _searchOptions = searchOptions;
            _dbLayout = dbLayout;
        }

        public DataTable ReRank(DataTable dataTable)
        {
            var primaryKeyColumns = GetPrimaryKeyColumns();

            // Without key columns, rows from different searches cannot be matched up, so the
            // method throws before any scoring.
            if (!primaryKeyColumns.Any())
            {
                throw new InvalidOperationException(Messages.PrimaryKeyColumnRequiredForReranking.Text);
            }

            var documentScores = CalculateDocumentScores(dataTable, primaryKeyColumns);
            var topDocuments = GetTopDocuments(documentScores, _searchOptions.MaxRetrieveCount);

            return CreateReRankedTable(dataTable, primaryKeyColumns, topDocuments);
        }

        private List<string> GetPrimaryKeyColumns()
        {
            var primaryKeyColumns = new List<string>();

            foreach (var field in _dbLayout.DbFields)
            {
                // Key fields without a column name are skipped; if none remain, ReRank throws.
                if (field.IsPrimaryKey && field.ColumnName != null)
                {
                    primaryKeyColumns.Add(field.ColumnName);
                }
            }

            return primaryKeyColumns;
        }

        private Dictionary<string, double> CalculateDocumentScores(
            DataTable dataTable,
            List<string> primaryKeyColumns)
        {
            Dictionary<string, double> documentScores = new();
            var distinctSearchFields = GetDistinctSearchFields(dataTable);

            foreach (var searchField in distinctSearchFields)
            {
                // A DBNull SearchBasedOn stringifies to an empty string, so such rows are never
                // scored.
                if (string.IsNullOrWhiteSpace(searchField))
                {
                    continue;
                }

                var rankedRows = GetRankedRowsBySearchField(dataTable, searchField);
                // The rank here is the position in the sorted list, not the stored Ranking value.
                // Stored Rankings of 1, 5 and 9 still score 1/61, 1/62 and 1/63.
                var rowScoreTuples = rankedRows.Select((row, rank) =>
                    (DocumentId: GenerateDocumentId(row, primaryKeyColumns),
                     Score: CalculateRrfScore(rank)));

                rowScoreTuples.ForEach(entry =>
                {
                    // GetValueOrDefault starts a new document at 0. A document at position 0 in
                    // one search and position 2 in another totals 1/61 + 1/63 ≈ 0.0323.
                    documentScores[entry.DocumentId] = documentScores.GetValueOrDefault(entry.DocumentId) + entry.Score;
                });
            }

            return documentScores;
        }

        private IEnumerable<string> GetDistinctSearchFields(DataTable dataTable)
        {
            return dataTable.AsEnumerable()
                .Select(row => row["SearchBasedOn"].ToString())
                .Distinct();
        }

        private List<DataRow> GetRankedRowsBySearchField(DataTable dataTable, string searchField)
        {
            return dataTable.AsEnumerable()
                .Where(row => row["SearchBasedOn"].ToString() == searchField)
                .OrderBy(row => Convert.ToInt32(row["Ranking"]))
                .ToList();
        }

        private string GenerateDocumentId(DataRow row, List<string> primaryKeyColumns)
        {
            // For example, key values 7 and "en" give the id "7|en", which CreateReRankedTable
            // later splits on '|'.
            return string.Join("|", primaryKeyColumns.Select(pk => row[pk].ToString()));
        }

        private double CalculateRrfScore(int rank)
        {
            return (double)1 / (DefaultRankFactor + (rank + 1));
        }

        private List<string> GetTopDocuments(Dictionary<string, double> documentScores, int topN)
        {
            return documentScores
                .OrderByDescending(pair => pair.Value)
                .Take(topN)
                .Select(pair => pair.Key)
                .ToList();
        }

        private DataTable CreateReRankedTable(
            DataTable originalTable,
            List<string> primaryKeyColumns,
            List<string> topDocuments)
        {
            // Clone copies only the schema, so the new table starts empty.
            var newTable = originalTable.Clone();
            var ranking = 1;

            foreach (var doc in topDocuments)
            {
                var primaryKeyValues = doc.Split('|');
                var row = FindMatchingRow(originalTable, primaryKeyColumns, primaryKeyValues);

                if (row != null)
                {
                    // The Ranking is written onto the row in originalTable itself, and ImportRow
                    // then copies that row with its new value.
                    row["Ranking"] = ranking++;
                    newTable.ImportRow(row);
                }
            }

            return newTable;
        }

        private DataRow FindMatchingRow(
            DataTable dataTable,
            List<string> primaryKeyColumns,
            string[] primaryKeyValues)
        {
            // The match requires every key column to equal its split value. When one document
            // appears in several searches, only the first such row in table order is kept, along
            // with its SearchBasedOn.
            return dataTable.AsEnumerable()
                .FirstOrDefault(row => primaryKeyColumns
                    .Select((column, index) => row[column].ToString() == primaryKeyValues[index])
                    .All(match => match));
        }
    }
}
