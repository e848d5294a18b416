/*
 * Serves data readers by id: ExecuteReader has AtlServerResourceManager open a reader for a query
 * and returns its Guid. FetchNext then pulls up to count objects from that reader's shared
 * enumerator and serialises each one to bytes, and GetReaderMetadata returns its Meta. A failed
 * reader keeps its ErrorInfo, so later calls rethrow that error through CheckReader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

public class AtlServer
{
    private readonly AtlServerResourceManager ResourceManager;

    public AtlServer()
    {
        ResourceManager = new AtlServerResourceManager();
    }

    public Guid ExecuteReader(IAtlContext query)
    {
        // moj is handed to CreateAtlReader, and when invoked it turns a reported error into a
        // thrown exception.
        var reader = ResourceManager.CreateAtlReader(query, moj);
        return reader.Id;
    }

    /// <summary>
    /// Each call builds a new iterator over the same readerInfo.Enumerator, so progress carries
    /// across calls. CheckReader runs lazily on the first MoveNext, inside the caller's try block.
    /// </summary>
    private IEnumerable<IDataObject> FetchNext(int count, AtlServerReaderInfo readerInfo)
    {
        CheckReader(readerInfo);
        var enumerator = readerInfo.Enumerator;
            
        while(!readerInfo.IsEof)
        {
            var success = enumerator.MoveNext();
            if (!success)
            {
                readerInfo.IsEof = true;
                break;
            }
            var current = enumerator.Current;
            yield return current;
        }
    }
        
    public AtlServerDataObject[] FetchNext(Guid reader, int count)
    {
        var readerInfo = this.ResourceManager.GetReaderInfo(reader);

        try
        {
            var result = new List<AtlServerDataObject>();

            while(result.Count < count)
            {
                // FirstOrDefault takes one item and drops the iterator, so three rows take three
                // passes. A null result, from end of data or a null item, ends the batch early.
                var next = FetchNext(count, readerInfo).FirstOrDefault();
                if(next is null)
                {
                    break;
                }
                        
                var atlServerDataObject = new AtlServerDataObject
                {
                    Data = CDataObjectSerializer.WriteToBytes(next)
                };
                    
                result.Add(atlServerDataObject);
            }
            return result.ToArray();
        }
        catch (Exception ex)
        {
            // Once stored, this error makes every later CheckReader on the reader throw it.
            readerInfo.ErrorInfo = new ErrorInfo(ex); 
            throw new Exception(ex.Message);
        }
    }
        
    public AtlReaderMetadata GetReaderMetadata(Guid reader)
    {
        var readerInfo = ResourceManager.GetReaderInfo(reader);
            
        CheckReader(readerInfo);

        return readerInfo.Meta;
    }
        
    private void CheckReader(AtlServerReaderInfo readerInfo)
    {
        if(readerInfo.ErrorInfo is not null)
        {
            throw readerInfo.ErrorInfo.BuildException();
        }
        if(readerInfo.DataReader is null || readerInfo.Meta is null)
        {
            throw new CPException(Localizable.Messages.ReaderDataNotFound.Text);
        }
    }

    /// <summary>
    /// The rebuilt exception becomes the inner exception, so the original detail is kept.
    /// </summary>
    internal static void moj( object sender, UnhandledErrorEventArgs args )
    {
        throw new Exception(args.ErrorInfo.Message, args.ErrorInfo.BuildException());
    }
}
