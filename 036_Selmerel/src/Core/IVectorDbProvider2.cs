/*
 * A disposable processor for vector indexes: it creates, lists and deletes indexes, writes vectors
 * (as an upsert unless another VectorDbWriteMode is passed), deletes by id and searches.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Core;

public interface IVectorDbProvider2 : IProcessor, IDisposable
{
    bool TestConnection();

    IEnumerable<string> GetIndexes();

    void CreateIndex(VectorDbIndex vectorDbIndex);

    void DeleteIndex(string name);

    void Write(IReadOnlyList<Vector> vectors, VectorDbWriteMode writeMode = VectorDbWriteMode.Upsert);

    void Delete(IReadOnlyList<string> Ids);

    IReadOnlyList<IVectorMatchedItem> Search(VectorDbQuery query);
}
