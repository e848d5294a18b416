using System;
using System.Collections.Generic;
using Selmerel.Core.Database;

namespace Selmerel.Core
{
    /// <summary>
    /// Provides the capabilities to browse and search files using Full Text Search on a database.
    /// </summary>
    public interface IFTSProvider
    {
        /// <summary>
        /// The database connection that holds the full text search table; set it before calling any
        /// other member.
        /// </summary>
        DatabaseInfo DbInfo { get; set; }

        /// <summary>
        /// Create a new table on the repository which will be used to perform full text search.
        /// </summary>
        void CreateIndex(string tableName, IFTSTableOptions tableOptions);

        /// <summary>
        /// Removes a table from the repository.
        /// </summary>
        void DropIndex(string tableName);

        /// <summary>
        /// Populates rows in a table with the specified files.
        /// </summary>
        void PopulateIndex(string[] filePaths);

        /// <summary>
        /// Removes rows corresponding to the specified files from the table.
        /// </summary>
        void DeleteFromIndex(string[] filePaths);

        /// <summary>
        /// Replaces file paths corresponding to the specified rows in a table.
        /// </summary>
        void UpdateFilePathInIndex(string newFilePath, string previousFilePath);

        /// <summary>
        /// Replaces file names corresponding to the specified rows in a table.
        /// </summary>
        void UpdateFileNameInIndex(string newFilePath, string previousFilePath);

        /// <summary>
        /// Performs full text search on a table.
        /// </summary>
        Dictionary<int, List<string>> PhraseSearch(string keyword, int proximity, string typeFilter, int numResults = -1);

        /// <summary>
        /// Syncs the Document Type Id and the Document ability column in the FTS index with the specified files they correspond to
        /// </summary>
        /// <param name="filePaths"></param>
        void SynchronizeIndex(string[] filePaths);
    }
}
