using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.DataTransfer.MemoryManagement
{
    public partial class MemoryService
    {
        private DbPersister2<MemoryRelationship> _relationshipPersister;

        private DbPersister2<MemoryRelationship> relationshipPersister =>
            _relationshipPersister ??= new DbPersister2<MemoryRelationship>(_dbInfo, true);

        #region Relationship Methods

        /// <summary>
        /// A null creator is stored as "system".
        /// </summary>
        public async Task<Guid> CreateRelationshipAsync(Guid sourceMemoryId, Guid targetMemoryId, string relationshipType,
            float strength = 1.0f, string createdBy = null)
        {
            var relationship = new MemoryRelationship
            {
                SourceMemoryId = sourceMemoryId,
                TargetMemoryId = targetMemoryId,
                RelationshipType = relationshipType,
                Strength = strength,
                CreatedBy = createdBy ?? "system"
            };

            var ids = await BulkCreateRelationshipsAsync([relationship]);
            return ids[0];
        }

        /// <summary>
        /// All relationships are written in one transaction, so either all or none are stored.
        /// </summary>
        public Task<List<Guid>> BulkCreateRelationshipsAsync(List<MemoryRelationship> relationships)
        {
            using var connection = _dbInfo.CreateAndOpenConnection();
            using var transaction = connection.BeginTransaction();

            relationshipPersister.Insert(relationships, connection, transaction);
            transaction.Commit();

            return Task.FromResult(relationships.Select(item => item.Id).ToList());
        }

        /// <summary>
        /// With isSource the memory's outgoing relationships, otherwise its incoming ones; the
        /// strongest come first, capped at limit. A null relationshipType means any type.
        /// </summary>
        public Task<IReadOnlyList<MemoryRelationship>> GetRelationshipsAsync(Guid memoryId, bool isSource = true,
            string relationshipType = null, int limit = 10)
        {
            using var connection = _dbInfo.CreateAndOpenConnection();
            var column = isSource ? nameof(MemoryRelationship.SourceMemoryId) : nameof(MemoryRelationship.TargetMemoryId);
            var filter = new PersistableFilterBase
            {
                WhereClause = $"\"{column}\" = '{memoryId}'",
                MaxItems = limit
            };

            // relationshipType is quoted with doubled single quotes, the same way as memoryType.
            if (relationshipType != null)
            {
                filter.WhereClause += $" AND \"RelationshipType\" = '{relationshipType.Replace("'", "''")}'";
            }

            filter.OrderByList.Add(new OrderBy(nameof(MemoryRelationship.Strength), SortOrder.Descending));

            IReadOnlyList<MemoryRelationship> result = relationshipPersister.Query(filter, connection).ToList();
            return Task.FromResult(result);
        }

        #endregion

        #region Memory Context Building

        /// <summary>
        /// Scores each of the user's memories by the share of the text's words found in its
        /// content; memories at or above threshold come back best first, capped at limit.
        /// </summary>
        public async Task<IReadOnlyList<MemoryEntry>> FindSimilarMemoriesByTextAsync(Guid userId, string text, int limit = 10,
            float threshold = 0.7f, string memoryType = null)
        {
            var words = SplitWords(text);
            if (words.Length == 0)
            {
                return Array.Empty<MemoryEntry>();
            }

            try
            {
                await memoryBulkWriter.FlushAsync();
                using var connection = memoryPersister.DbInfo.CreateAndOpenConnection();
                var filter = new PersistableFilterBase
                {
                    WhereClause = $"\"UserId\" = '{userId}' AND \"IsArchived\" = false"
                };

                if (memoryType != null)
                {
                    filter.WhereClause += $" AND \"MemoryType\" = '{memoryType.Replace("'", "''")}'";
                }

                return memoryPersister.Query(filter, connection)
                    .Select(memory => (Memory: memory, Score: WordOverlap(words, memory.Content)))
                    .Where(item => item.Score >= threshold)
                    .OrderByDescending(item => item.Score)
                    .Take(limit)
                    .Select(item => item.Memory)
                    .ToList();
            }
            catch
            {
                return Array.Empty<MemoryEntry>();
            }
        }

        /// <summary>
        /// The user's persona (when asked for) followed by the memories relevant to the prompt,
        /// one per line; an empty string when there is neither.
        /// </summary>
        public async Task<string> BuildMemoryContextAsync(Guid userId, string prompt, int maxMemories = 10,
            float relevanceThreshold = 0.7f, bool includePersona = true)
        {
            var sb = new StringBuilder();

            if (includePersona)
            {
                var persona = await GetFormattedPersonaAsync(userId.ToString());
                if (!string.IsNullOrWhiteSpace(persona))
                {
                    sb.AppendLine(persona);
                }
            }

            var memories = await FindSimilarMemoriesByTextAsync(userId, prompt, maxMemories, relevanceThreshold);
            if (memories.Count > 0)
            {
                sb.AppendLine("Relevant memories:");
                foreach (var memory in memories)
                {
                    sb.AppendLine($"- {memory.Content}");
                }
            }

            return sb.ToString();
        }

        private static string[] SplitWords(string text)
        {
            return (text ?? string.Empty)
                .Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                .Select(word => word.Trim().ToLowerInvariant())
                .Where(word => word.Length > 0)
                .Distinct()
                .ToArray();
        }

        private static float WordOverlap(string[] words, string content)
        {
            var contentWords = new HashSet<string>(SplitWords(content));
            return (float)words.Count(contentWords.Contains) / words.Length;
        }

        #endregion
    }
}
