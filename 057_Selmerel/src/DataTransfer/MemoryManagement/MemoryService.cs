/*
 * Stores and retrieves agent memories and user personas for the current tenant, and forwards
 * working-memory and persona-formatting calls to trackers obtained at construction. Writes go
 * through per-tenant bulk writers held in static caches keyed by TenantContext.TenantName, so
 * every MemoryService instance in the process shares them. Each read first flushes the matching
 * bulk writer, then opens a connection and queries through the persister. Archive, metadata and
 * importance changes follow a flush, load, modify, write-back sequence. Similarity search loads
 * every candidate row for the user and scores it in memory with cosine similarity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Server.Chat;

namespace Selmerel.DataTransfer.MemoryManagement
{
    public partial class MemoryService : IMemoryService, IDisposable
    {
        private readonly IServerComponentHost _host;
        private readonly IWorkingMemoryTracker _workingMemory;
        private readonly IUserPersonaTracker _userPersonaTracker;
        /// <summary>
        /// Created lazily from _dbInfo by the memoryPersister property and owned by this instance,
        /// unlike the static writer caches.
        /// </summary>
        private MemoryPersister _memoryPersister;
        private readonly DatabaseInfo _dbInfo;
        /// <summary>
        /// Static, so it is shared by all instances and keyed by tenant name; it is created lazily
        /// by memoryBulkWriterStore and reset to null by Dispose.
        /// </summary>
        private static SlidingWindowCache<string, MemoryBulkWriter> _memoryBulkWriterStore;
        private UserPersonaPersister _userPersonaPersister;
        private static SlidingWindowCache<string, UserPersonaBulkWriter> _userPersonaBulkWriterStore;


        /// <summary>
        /// Creates the shared cache on first access with a 30-minute window, and creates it again
        /// if Dispose has set the field back to null.
        /// </summary>
        private SlidingWindowCache<string, MemoryBulkWriter> memoryBulkWriterStore
        {
            get
            {
                if (_memoryBulkWriterStore == null)
                    _memoryBulkWriterStore = new SlidingWindowCache<string, MemoryBulkWriter>(TimeSpan.FromMinutes(30));

                return _memoryBulkWriterStore;
            }
        }

        private SlidingWindowCache<string, UserPersonaBulkWriter> userPersonaBulkWriterStore
        {
            get
            {
                if (_userPersonaBulkWriterStore == null)
                    _userPersonaBulkWriterStore = new SlidingWindowCache<string, UserPersonaBulkWriter>(TimeSpan.FromMinutes(30));
                return _userPersonaBulkWriterStore;
            }
        }

        /// <summary>
        /// Both trackers come from GetInstance calls that receive this service.
        /// </summary>
        public MemoryService(IServerComponentHost host)
        {
            _host = host;
            _workingMemory = WorkingMemoryTracker.GetInstance(host, this);
            _userPersonaTracker = UserPersonaTracker.GetInstance(host, this);
            // Because of the as-cast and ?., _dbInfo stays null when the host does not implement
            // IHasVectorDb, and the persisters are then built with null.
            _dbInfo = (_host as IHasVectorDb)?.VectorRepo.DbInfo;
        }

        private MemoryPersister memoryPersister
        {
            get
            {
                if (_memoryPersister == null)
                {
                    _memoryPersister = new MemoryPersister(_dbInfo);
                }
                return _memoryPersister;
            }
        }

        /// <summary>
        /// Every access looks up the writer for the current tenant. On a hit, the cached writer,
        /// which may have been created by another instance, is rebound to this instance's
        /// persister. On a miss, a new writer is built from the host, the persister and three
        /// numeric settings, then cached under the tenant name.
        /// </summary>
        private MemoryBulkWriter memoryBulkWriter
        {
            get
            {
                MemoryBulkWriter memoryBulkWriter;

                if (memoryBulkWriterStore.TryGet(TenantContext.TenantName, out memoryBulkWriter))
                {
                    memoryBulkWriter.UpdatePersister(memoryPersister);
                }
                else
                {
                    memoryBulkWriter = new MemoryBulkWriter(_host, memoryPersister, 5000, 500, 20000);
                    memoryBulkWriterStore.Set(TenantContext.TenantName, memoryBulkWriter);
                }

                return memoryBulkWriter;
            }
        }

        private UserPersonaPersister userPersonaPersister
        {
            get
            {
                if (_userPersonaPersister == null)
                {
                    _userPersonaPersister = new UserPersonaPersister(_dbInfo);
                }
                return _userPersonaPersister;
            }
        }

        /// <summary>
        /// Mirrors memoryBulkWriter for personas: per-tenant lookup, rebinding to this instance's
        /// persister on a hit, and creation plus caching on a miss.
        /// </summary>
        private UserPersonaBulkWriter userPersonaBulkWriter
        {
            get
            {
                UserPersonaBulkWriter persBulkWriter;
                if (userPersonaBulkWriterStore.TryGet(TenantContext.TenantName, out persBulkWriter))
                {
                    persBulkWriter.UpdatePersister(userPersonaPersister);
                }
                else
                {
                    persBulkWriter = new UserPersonaBulkWriter(_host, userPersonaPersister, 5000, 500, 20000);
                    userPersonaBulkWriterStore.Set(TenantContext.TenantName, persBulkWriter);
                }
                return persBulkWriter;
            }
        }

        #region Working Memory Methods

        /// <summary>
        /// This method and the four after it await the working-memory tracker and return its result
        /// unchanged. None of them catch, so tracker exceptions reach the caller.
        /// </summary>
        public async Task<bool> AddChatToWorkingMemoryAsync(
            AChatMessage chatMessage,
            Guid sessionId)
        {
            var result = await _workingMemory.AddChatToContextAsync(chatMessage, sessionId);
            return result;
        }

        public async Task<bool> AddToWorkingMemoryAsync(
            string content,
            Guid sessionId)
        {
            var result = await _workingMemory.AddDirectToContextAsync(content, sessionId);
            return result;
        }

        public async Task<string> GetWorkingMemoryContextAsync(Guid sessionId, int contextWindow)
        {
            var result = await _workingMemory.GetWorkingContextAsync(sessionId, contextWindow);

            return result;
        }

        public async Task<string> GetWorkingMemoryEntitiesAsync(Guid sessionId)
        {
            var result = await _workingMemory.GetEntitiesAsync(sessionId);

            return result;
        }

        public async Task<string> GetWorkingMemoryFactsAsync(Guid sessionId)
        {
            var result = await _workingMemory.GetFactsAsync(sessionId);

            return result;
        }

        #endregion

        #region Memory Management Methods

        /// <summary>
        /// Returns the Id already on the entry; nothing here assigns one. The bare rethrow passes
        /// failures to the caller, whereas UpdateMemoryAsync turns them into false.
        /// </summary>
        public async Task<Guid> StoreMemoryAsync(MemoryEntry memory)
        {
            try
            {
                await memoryBulkWriter.WriteAsync(memory);
                return memory.Id;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses the same write path as StoreMemoryAsync; only the error handling differs, with any
        /// exception becoming false.
        /// </summary>
        public async Task<bool> UpdateMemoryAsync(MemoryEntry memory)
        {
            try
            {
                await memoryBulkWriter.WriteAsync(memory);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Flushing first makes queued writes reach the store before Load runs. Any exception,
        /// including a failed connection, returns null, so callers can't tell a failure from a null
        /// result of Load.
        /// </summary>
        public async Task<MemoryEntry> GetMemoryByIdAsync(Guid memoryId)
        {
            try
            {
                await memoryBulkWriter.FlushAsync();
                using var connection = memoryPersister.DbInfo.CreateAndOpenConnection();
                return memoryPersister.Load(memoryId, connection);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true once the modified entry has been handed to WriteAsync, and false when Load
        /// returns null or anything throws. Archived entries are left out of every retrieval query
        /// below by their IsArchived = false clause.
        /// </summary>
        public async Task<bool> ArchiveMemoryAsync(Guid memoryId)
        {
            try
            {
                await memoryBulkWriter.FlushAsync();
                using var connection = memoryPersister.DbInfo.CreateAndOpenConnection();
                var memory = memoryPersister.Load(memoryId, connection);
                if (memory != null)
                {
                    memory.IsArchived = true;
                    await memoryBulkWriter.WriteAsync(memory);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The indexer overwrites any existing value for the key. If Metadata is null, the indexer
        /// throws, the exception is caught, and the method returns false.
        /// </summary>
        public async Task<bool> AddMemoryMetadataAsync(Guid memoryId, string key, string value)
        {
            try
            {
                await memoryBulkWriter.FlushAsync();
                using var connection = memoryPersister.DbInfo.CreateAndOpenConnection();
                var memory = memoryPersister.Load(memoryId, connection);
                if (memory != null)
                {
                    memory.Metadata[key] = value;
                    await memoryBulkWriter.WriteAsync(memory);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The importance value is stored as given, with no range check.
        /// </summary>
        public async Task<bool> SetMemoryImportanceAsync(Guid memoryId, int importance)
        {
            try
            {
                await memoryBulkWriter.FlushAsync();
                using var connection = memoryPersister.DbInfo.CreateAndOpenConnection();
                var memory = memoryPersister.Load(memoryId, connection);
                if (memory != null)
                {
                    memory.Importance = importance;
                    await memoryBulkWriter.WriteAsync(memory);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Persona Methods

        /// <summary>
        /// Flushes the persona writer, then queries for at most one row whose UserId matches.
        /// Single quotes are doubled, so O'Brien becomes 'O''Brien'. A null userId makes the
        /// comparison value empty. The method returns the first row or null, and also returns null
        /// on any failure.
        /// </summary>
        public async Task<UserPersona> GetUserPersonaAsync(string userId)
        {
            try
            {
                await userPersonaBulkWriter.FlushAsync();
                using var connection = userPersonaPersister.DbInfo.CreateAndOpenConnection();
                var filter = new PersistableFilterBase
                {
                    WhereClause = $"\"UserId\" = '{userId?.Replace("'", "''")}'",
                    MaxItems = 1
                };
                return userPersonaPersister.Query(filter, connection).FirstOrDefault();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Any failure becomes string.Empty rather than an exception.
        /// </summary>
        public async Task<string> GetFormattedPersonaAsync(string userId)
        {
            try
            {
                var result = await _userPersonaTracker.GetFormattedPersonaAsync(userId);
                return result;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Any failure from the tracker becomes false.
        /// </summary>
        public async Task<bool> UpdatePersonaAsync(string userId, IEnumerable<AChatMessage> messages)
        {
            try
            {
                var result = await _userPersonaTracker.UpdatePersonaAsync(userId, messages);
                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Like StoreMemoryAsync, it returns the persona's own Id and rethrows failures.
        /// </summary>
        public async Task<Guid> StoreUserPersonaAsync(UserPersona persona)
        {
            try
            {
                await userPersonaBulkWriter.WriteAsync(persona);
                return persona.Id;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses the same write as StoreUserPersonaAsync, but any exception returns false.
        /// </summary>
        public async Task<bool> UpdateUserPersonaAsync(UserPersona persona)
        {
            try
            {
                await userPersonaBulkWriter.WriteAsync(persona);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Retrieval Methods

        /// <summary>
        /// Selects non-archived entries of the session. When memoryType is given it adds a type
        /// filter, and a null memoryType skips that filter. The Guid is inserted directly into the
        /// clause, and only memoryType has its quotes doubled. Any failure returns an empty array.
        /// </summary>
        public async Task<IReadOnlyList<MemoryEntry>> GetMemoriesBySessionIdAsync(
            Guid sessionId,
            string memoryType = null,
            int limit = 10)
        {
            try
            {
                await memoryBulkWriter.FlushAsync();
                using var connection = memoryPersister.DbInfo.CreateAndOpenConnection();
                var filter = new PersistableFilterBase
                {
                    WhereClause = $"\"SessionId\" = '{sessionId}' AND \"IsArchived\" = false",
                    MaxItems = limit
                };

                if (memoryType != null)
                {
                    filter.WhereClause += $" AND \"MemoryType\" = '{memoryType.Replace("'", "''")}'";
                }

                // Sorting newest first on CreatedAt means that with limit 10 the result is meant
                // to hold the ten latest entries.
                filter.OrderByList.Add(new OrderBy("CreatedAt", SortOrder.Descending));

                return memoryPersister.Query(filter, connection).ToList();
            }
            catch
            {
                return Array.Empty<MemoryEntry>();
            }
        }

        /// <summary>
        /// All candidates are scored. Matches are ordered by similarity, most similar first, and
        /// capped at limit.
        /// </summary>
        public async Task<IReadOnlyList<MemoryEntry>> FindSimilarMemoriesAsync(
            Guid userId,
            float[] embedding,
            int limit = 10,
            float threshold = 0.7f,
            string memoryType = null)
        {
            try
            {
                // MaxItems is int.MaxValue because the threshold and limit can only be applied
                // after scoring, so every non-archived row of the user is loaded.
                await memoryBulkWriter.FlushAsync();
                using var connection = memoryPersister.DbInfo.CreateAndOpenConnection();
                var filter = new PersistableFilterBase
                {
                    WhereClause = $"\"UserId\" = '{userId}' AND \"IsArchived\" = false",
                    MaxItems = int.MaxValue
                };

                if (memoryType != null)
                {
                    filter.WhereClause += $" AND \"MemoryType\" = '{memoryType.Replace("'", "''")}'";
                }

                var memories = memoryPersister.Query(filter, connection).ToList();
                // Rows without an embedding are skipped. Example: a stored [1,0] against a query
                // [1,1] gives a dot product of 1 and norms of 1 and √2, so the score is about
                // 0.707, which passes the default 0.7. A null query embedding throws inside the
                // loop and yields an empty array.
                return memories.Where(m => m.Embedding != null)
                    .Select(m => (Memory: m, Score: CosineSimilarity(m.Embedding, embedding)))
                    .Where(x => x.Score >= threshold)
                    .OrderByDescending(x => x.Score)
                    .Take(limit)
                    .Select(x => x.Memory)
                    .ToList();
            }
            catch
            {
                return Array.Empty<MemoryEntry>();
            }
        }

        /// <summary>
        /// Unlike FindSimilarMemoriesAsync, this filters by agent as well as user and orders newest
        /// first, not by similarity, before applying limit.
        /// </summary>
        public async Task<IReadOnlyList<MemoryEntry>> GetRecentMemoriesAsync(
            Guid userId,
            Guid agentId,
            string memoryType = null,
            int limit = 10)
        {
            try
            {
                await memoryBulkWriter.FlushAsync();
                using var connection = memoryPersister.DbInfo.CreateAndOpenConnection();
                var filter = new PersistableFilterBase
                {
                    WhereClause = $"\"UserId\" = '{userId}' AND \"AgentId\" = '{agentId}' AND \"IsArchived\" = false",
                    MaxItems = limit
                };

                if (memoryType != null)
                {
                    filter.WhereClause += $" AND \"MemoryType\" = '{memoryType.Replace("'", "''")}'";
                }

                filter.OrderByList.Add(new OrderBy("CreatedAt", SortOrder.Descending));

                // Any failure here returns an empty array, as in the other retrieval methods.
                return memoryPersister.Query(filter, connection).ToList();
            }
            catch
            {
                return Array.Empty<MemoryEntry>();
            }
        }

        #endregion

        #region Relationship Methods

        /// <summary>
        /// Forwards to the overload that also takes a float and a string, passing 1.0f and
        /// "system".
        /// </summary>
        public Task<Guid> CreateRelationshipAsync(Guid sourceMemoryId, Guid targetMemoryId, string relationshipType)
        {
            return CreateRelationshipAsync(sourceMemoryId, targetMemoryId, relationshipType, 1.0f, "system");
        }

        #endregion

        #region Memory Context Building

        /// <summary>
        /// Returns 0 for vectors of different lengths, so such pairs pass only a threshold of 0 or
        /// less. Otherwise it accumulates the dot product and both squared norms in one pass and
        /// divides the dot product by the product of the norms, which gives a value from -1 to 1.
        /// If either vector is all zeros, float 0/0 gives NaN, which fails the &gt;= threshold test
        /// and is dropped.
        /// </summary>
        private float CosineSimilarity(float[] a, float[] b)
        {
            if (a.Length != b.Length)
                return 0;

            float dotProduct = 0;
            float normA = 0;
            float normB = 0;

            for (int i = 0; i < a.Length; i++)
            {
                dotProduct += a[i] * b[i];
                normA += a[i] * a[i];
                normB += b[i] * b[i];
            }

            return dotProduct / (float)(Math.Sqrt(normA) * Math.Sqrt(normB));
        }

        #endregion

        /// <summary>
        /// Guards only this instance; other instances still hold their own flag for the shared
        /// static caches.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Standard dispose pattern; SuppressFinalize is called after the managed cleanup.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the static per-tenant caches, so disposing any single instance tears down the
        /// writers shared by every other instance. The caches are set back to null, so later
        /// accesses create fresh ones.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed && disposing)
            {
                // Interlocked.Exchange swaps in null atomically and returns the old cache, so when
                // several instances dispose at once each cache is disposed by one caller only, and
                // the others get null.
                Interlocked.Exchange(ref _memoryBulkWriterStore, null)?.Dispose();
                Interlocked.Exchange(ref _userPersonaBulkWriterStore, null)?.Dispose();
                _disposed = true;
            }
        }
    }
}
