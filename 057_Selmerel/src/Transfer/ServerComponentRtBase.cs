/*
 * Keeps an in-memory set of running processors in step with the records returned by
 * LoadProcessors. On start and on every Pulse, UpdateProcessors reloads all records and leaves
 * unchanged ones alone. It stops and replaces changed ones, starts active ones through the
 * subclass's StartProcessor, and drops those no longer loaded. Subclasses supply loading and
 * starting, plus optional hooks for saving state, adding and removal. Closing or terminating
 * disposes every tracked processor.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Selmerel.Transfer;

internal abstract class ServerComponentRtBase<T> : ServerComponentBase where T : IDisposable, IActiveProcessor
{
    public readonly ConcurrentDictionary<long, T> Processors = new ConcurrentDictionary<long, T>();

    protected ServerComponentRtBase(IServerComponentHost host) : base(host)
    {
    }

    internal T this[long listenerId]
    {
        // Throws KeyNotFoundException when no processor has that Id.
        get { return Processors[listenerId]; }
    }

    protected override void OnStart()
    {
        base.OnStart();
        UpdateProcessors();
    }

    protected override void OnClose()
    {
        DisposeAll();

        base.OnClose();
    }

    private void DisposeAll()
    {
        foreach (var item in Processors.Values)
        {
            item.Dispose();
        }
    }

    protected override void OnTerminate()
    {
        DisposeAll();
        base.OnTerminate();
    }

    protected override void Pulse()
    {
         UpdateProcessors();
    }

    /// <summary>
    /// Example: tracked {1, 2} and loaded {2 with a newer UpdateDtTm, 3}. Then 2 is stopped and
    /// re-added, 3 is added, and 1 is removed in the final sweep. A change is detected by comparing
    /// UpdateDtTm values for equality. Inactive records are still tracked but never started.
    /// </summary>
    public void UpdateProcessors()
    {
        
        var itemsLoaded = LoadProcessors().ToArray();
        var itemsFound = new Dictionary<long, long>();
        foreach (var item in itemsLoaded)
        {
            if (item == null)
                continue;

            // Dictionary.Add throws ArgumentException if LoadProcessors returns two items with the
            // same Id.
            itemsFound.Add(item.Id, item.Id);
            if (Processors.TryGetValue(item.Id, out var existing))
            {
                if (existing.UpdateDtTm == item.UpdateDtTm)
                    continue;

                // The old entry must be removed before AddItem. Otherwise TryAdd would keep the
                // old instance and skip the new one.
                Remove(existing.Id);
            }

            if (item.IsActive)
            {
                CreateProcessor(item);
            }

            AddItem(item);
        }

        var keysToDelete = Processors.Keys.Where(id => !itemsFound.ContainsKey(id)).ToList();
        foreach (var key in keysToDelete)
        {
            Remove(key);
        }
    }

    protected RDataflowDocument LoadFromArchive(string archiveFilePath, string flowFilePath)
    {
        // The archive is disposed as soon as deserialization returns, so the document is fully
        // read before that.
        using var archive = LorlaviaArchive.Create(archiveFilePath);
        return LoadFromArchive(archive, flowFilePath);
    }

    protected RDataflowDocument LoadFromArchive(LorlaviaArchive archive, string flowFilePath)
    {
        Stream inputStream = archive.CreateReadStreamDisplayPath(flowFilePath);
        return (RDataflowDocument)XmlConverter.XmlToClassObject(inputStream, typeof(RDataflowDocument));
    }

    protected abstract void StartProcessor(T processor);
    protected abstract IEnumerable<T> LoadProcessors();

    private void AddItem(T item)
    {
        Processors.TryAdd(item.Id, item);
        ItemAdded(item);
    }

    /// <summary>
    /// A failure in StartProcessor is stored on the processor's ErrorInfo instead of propagating.
    /// SaveProcessorState runs whether or not starting succeeded.
    /// </summary>
    private void CreateProcessor(T processor)
    {
        try
        {
            if (processor.IsActive)
            {
                StartProcessor(processor);
            }
        }
        catch (Exception ex)
        {
            processor.ErrorInfo = new ErrorInfo(ex);
        }

        SaveProcessorState(processor, processor.ErrorInfo);
    }

    protected virtual void SaveProcessorState(T processor, ErrorInfo errorInfo = null)
    {
    }

    /// <summary>
    /// RemovingItem sees the item while it is still in the dictionary. Stop is called only if this
    /// call is the one that removed the item.
    /// </summary>
    private void Remove(long itemId)
    {
        if (Processors.TryGetValue(itemId, out var item))
        {
            RemovingItem(item);
        }

        if (!Processors.TryRemove(itemId, out item))
            return;

        item.Stop();
    }

    protected virtual void ItemAdded(T item)
    {
    }

    protected virtual void RemovingItem(T item)
    {
    }
}
