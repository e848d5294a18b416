/*
 * Carries the collection, filter, sort, skip, limit and cursor flags that GetDocuments turns into
 * one find query; a null filter there matches every document.
 */
using MongoDB.Bson;
using MongoDB.Driver;

namespace Selmerel.NoSql;

public class MongoReaderOptions
{
    public FilterDefinition<BsonDocument> FilterDefinition { get; set; } 
    public SortDefinition<BsonDocument> SortDefinition { get; set; }
    public IMongoCollection<BsonDocument> MongoCollection { get; set; }
    public bool? NoCursorTimeout { get; set; }
    public bool? AllowDiskUse { get; set; }
    public int? Limit { get; set; }
    public int? Skip { get; set; }
}
