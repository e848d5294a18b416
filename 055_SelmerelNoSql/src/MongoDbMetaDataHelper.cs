/*
 * Wraps MongoDB driver calls that read database metadata and documents through a
 * MongoDbConnection, whose MongoClient and DbInfo.Database pick the database. Collection listing
 * and document reads hand back driver cursors as enumerables. JSON output first maps BSON through
 * CustomBsonTypeMapper and then serializes with Json.NET. GetDocuments takes its whole query shape
 * from a MongoReaderOptions. BuildExpression parses filter text and type-checks it for MongoDB
 * before a caller uses it.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using MongoDB.Bson;
using MongoDB.Driver;
using Newtonsoft.Json;

namespace Selmerel.NoSql;

public static class MongoDbMetaDataHelper
{
    /// <summary>
    /// Any failure while opening the database or starting the listing is rewrapped as a
    /// MongoException that keeps the original as its inner exception.
    /// </summary>
    public static IEnumerable<BsonDocument> GetColections(MongoDbConnection mongoDbConnection)
    {
        try
        {
            IMongoDatabase mongoDatabase = GetMongoDatabase(mongoDbConnection.MongoClient, mongoDbConnection.DbInfo.Database);
            IAsyncCursor<BsonDocument>? collections = mongoDatabase.ListCollections();
            return collections.ToEnumerable();
        }
        catch (Exception e)
        {
            throw new MongoException(e.Message, e);
        }
    }

    public static IEnumerable<string> GetColectionNames(MongoDbConnection mongoDbConnection)
    {
        try
        {
            IMongoDatabase mongoDatabase = GetMongoDatabase(mongoDbConnection.MongoClient, mongoDbConnection.DbInfo.Database);
            IAsyncCursor<string>? collections = mongoDatabase.ListCollectionNames();
            return collections.ToEnumerable();
        }
        catch (Exception e)
        {
            throw new MongoException(e.Message, e);
        }
    }

    public static IMongoDatabase GetMongoDatabase(MongoClient mongoClient, string database)
    {
        return mongoClient.GetDatabase(database);
    }

    /// <summary>
    /// Reads up to NumberOfRecords documents from a collection that must already exist. The empty
    /// filter matches every document. The documents come back as one indented JSON array.
    /// </summary>
    public static string GetJSon(MongoDbConnection connection, string collectionName, int? NumberOfRecords)
    {
        var mongoCollection = GetMongoCollection(connection, collectionName);
        var filter = new BsonDocument();
        var firstXDocuments = mongoCollection.Find(filter).Limit(NumberOfRecords).ToList().ConvertAll(d => CustomBsonTypeMapper.MapToDotNetValue(d));
        string jsonArray = JsonConvert.SerializeObject(firstXDocuments, Formatting.Indented);
        return jsonArray;
    }
    
    /// <summary>
    /// Asks the server for collection names filtered to this exact name. A missing collection
    /// therefore throws the localized not-exists message instead of returning a handle.
    /// </summary>
    public static IMongoCollection<BsonDocument> GetMongoCollection(MongoDbConnection connection, string collectionName)
    {
        try
        {
            var mongoCollection = connection.MongoClient.GetDatabase(connection.DbInfo.Database);
            var filter = new BsonDocument("name", collectionName);
            var nameOptions = new ListCollectionNamesOptions { Filter = filter};
            if (mongoCollection.ListCollectionNames(nameOptions).Any())
            {
                return mongoCollection.GetCollection<BsonDocument>(collectionName);
            }
            else
            {
                throw new MongoException(Localizable.Messages.MongoCollectionNotExists.Text);
            }
        }
        catch (TimeoutException)
        {
            // A timeout becomes a plain Exception whose localized message includes the client's
            // ServerSelectionTimeout setting.
            throw new Exception(string.Format(Localizable.Messages.MongoServerTimeout.Text, connection.MongoClient.Settings.ServerSelectionTimeout.ToString()));
        }
    }

    public static IEnumerator<BsonDocument> GetDocuments(MongoReaderOptions readerOptions, bool hasSort)
    {
        SortDefinition<BsonDocument> sortSpecification = readerOptions.SortDefinition;
        int? skipCount = readerOptions.Skip;
        int? limitCount = readerOptions.Limit;

        // AllowDiskUse is set only when the option is exactly true; null or false leaves it unset.
        // NoCursorTimeout is copied in both branches.
        var findOptions =  readerOptions.AllowDiskUse == true ? 
            new FindOptions()
            {
                AllowDiskUse = true,
                NoCursorTimeout = readerOptions.NoCursorTimeout
            }
            : new FindOptions()
            {
                NoCursorTimeout = readerOptions.NoCursorTimeout
            };
        IAsyncCursor<BsonDocument> docCursor;
        try
        {
            // A null filter falls back to an empty document, which matches every document. Sort,
            // skip and limit apply in that order, so Skip 20 with Limit 10 yields the 21st to 30th
            // documents of the sorted result.
            docCursor = readerOptions.FilterDefinition == null ? 
                readerOptions.MongoCollection.Find(new BsonDocument(),findOptions).Sort(sortSpecification).Skip(skipCount).Limit(limitCount).ToCursor()
                : readerOptions.MongoCollection.Find(readerOptions.FilterDefinition, findOptions).Sort(sortSpecification)
                    .Skip(skipCount).Limit(limitCount).ToCursor();
            // The enumerator reads from the open cursor, so documents are fetched as the caller
            // advances it.
            return docCursor.ToEnumerable().GetEnumerator();
        }
        catch (MongoException e)
        {
            throw e;
        }
    }

    public static List<BsonDocument> GetIndexes(IMongoCollection<BsonDocument> collection)
    {
        return collection.Indexes.List().ToList();
    }

    public static string ConvertDocumentToJson(BsonDocument bsonDoc)
    {
        // Uses the same BSON-to-.NET mapping as GetJSon but serializes without indentation, giving
        // one compact JSON object.
        return JsonConvert.SerializeObject(CustomBsonTypeMapper.MapToDotNetValue(bsonDoc));
    }

    public static AeExpression BuildExpression(string expressionText, NetInterpreter interpreter)
    {
        // Null or empty text yields null rather than a parse attempt, so callers must handle a
        // missing expression.
        if (string.IsNullOrEmpty(expressionText))
            return null;

        var expression = LangProcessor.ParseExpression(expressionText);
        // The type checker runs over the parsed tree with the given interpreter before the
        // expression is handed back.
        new MongoDbTypeChecker(interpreter).Process(expression);
        return expression;
    }

    public static string ReadFile(string path)
    {
        // The using declaration disposes the reader when the method returns, after the whole file
        // has been read into one string.
        using var fileReader = new StreamReader(path);
        return fileReader.ReadToEnd();
    }
}
