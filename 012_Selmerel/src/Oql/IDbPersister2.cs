/*
 * Declares persistence operations on records of type T over an ADO.NET connection. They cover
 * insert, update, upsert, delete, loading and querying, queue-style reads, moving binary column
 * data to and from files or streams, and change checks. Single-record loads by key or by column
 * value come from IObjectLoader. T is covariant, so a persister of a derived record type can stand
 * where one of a base type is expected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Oql
{
    public interface IDbPersister2<out T> : IObjectLoader<T> where T : class
    {

        /// <summary>
        /// Most members take the transaction as a last argument that defaults to null.
        /// InsertAndLoad, the query and DOM forms of LoadFirst, Update with a where clause,
        /// UpdateAndLoad, UpdateAndLoadFirst, Dequeue, LockAndLoad, ExtractDataFromDb and the
        /// reader form of LoadFileToDb require it to be passed, though null is still accepted by
        /// the compiler.
        /// </summary>
        int Insert(object obj, IDbConnection connection, IDbTransaction transaction = null);

        T InsertAndLoad(object obj, IDbConnection connection, IDbTransaction transaction);

        /// <summary>
        /// The collection forms of Insert and Update return nothing, while the single-object forms
        /// return an int.
        /// </summary>
        void Insert(IEnumerable objs, IDbConnection connection, IDbTransaction transaction = null);

        int Delete(object obj, IDbConnection connection, IDbTransaction transaction = null);

        int DeleteWithKey(object keyValue, IDbConnection connection, IDbTransaction transaction = null);

        bool Exists(object primaryKey, IDbConnection connection, IDbTransaction transaction = null);

        T LoadFirst(IDbConnection connection, IDbTransaction transaction = null);

        T LoadFirst(string query, IDbConnection connection, IDbTransaction transaction);

        T LoadFirst(SqlBase queryDom, IDbConnection connection, IDbTransaction transaction);

        IEnumerable<T> Query(IPersistableFilter filter, IDbConnection connection, 
            IDbTransaction transaction = null);

        IEnumerable<T> Query(Selmerel.Core.SqlExpression whereClause, IDbConnection connection, 
            IDbTransaction transaction = null);

        int Update(object obj, IDbConnection connection, IDbTransaction transaction, Selmerel.Core.SqlExpression whereClause);

        int Update(object obj, IDbConnection connection, IDbTransaction transaction = null);

        void Update(IEnumerable objs, IDbConnection connection, IDbTransaction transaction = null);

        IEnumerable<T> UpdateAndLoad(object obj, Selmerel.Core.SqlExpression whereClause, IDbConnection connection, IDbTransaction transaction);

        T UpdateAndLoadFirst(object obj, Selmerel.Core.SqlExpression whereClause, IDbConnection connection, IDbTransaction transaction);

        int Upsert(object obj, IDbConnection connection, IDbTransaction transaction = null);

        /// <summary>
        /// In Dequeue and LockAndLoad the transaction comes second, before the optional where
        /// clause and order-by array.
        /// </summary>
        T Dequeue(IDbConnection connection, IDbTransaction transaction, Selmerel.Core.SqlExpression whereClause = null,
            Selmerel.Core.OrderBy[] orderBys = null);

        T LockAndLoad(IDbConnection connection, IDbTransaction transaction, Selmerel.Core.SqlExpression whereClause = null,
            Selmerel.Core.OrderBy[] orderBys = null);

        void ExtractDataFromDb(object primaryKeyValue, BinaryWriter writer, string columnName,
            IDbConnection connection, IDbTransaction transaction);
        void ExtractFileFromDb(object primaryKeyValue, string filePath, string columnName,
            IDbConnection connection, IDbTransaction transaction = null);
        /// <summary>
        /// Unlike the other three binary-data members, this form takes columnName before the file
        /// path; both are strings, so a swapped call still compiles.
        /// </summary>
        void LoadFileToDb(object primaryKeyValue, string columnName, string filePath,
            IDbConnection connection, IDbTransaction transaction = null);
        void LoadFileToDb(object primaryKeyValue, BinaryReader reader, string columnName, IDbConnection connection,
            IDbTransaction transaction);

        bool IsModifiedSince(object primaryKey, DateTime updateDtTm, IDbConnection connection, IDbTransaction transaction = null);

        /// <summary>
        /// Records changed at or after the given time whose active flag equals shouldBeActive.
        /// </summary>
        IEnumerable<T> GetNewItems(DateTime after, IDbConnection connection, bool shouldBeActive = true,
            IDbTransaction transaction = null);

        /// <summary>
        /// The ids, of those given, whose records no longer exist; with includeDeactivated, ids of
        /// deactivated records as well.
        /// </summary>
        IEnumerable<long> GetDeletedItems(IEnumerable<long> ids, IDbConnection connection,
            bool includeDeactivated = true, string schema = null, IDbTransaction transaction = null);

        /// <summary>
        /// The record type this persister stores.
        /// </summary>
        Type GetTableType();
    }
}
