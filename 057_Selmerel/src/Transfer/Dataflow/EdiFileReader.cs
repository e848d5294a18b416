/*
 * Reads EDI files for a dataflow by wrapping an EdiSegmentReader. Open resolves the path and
 * builds and initializes the segment reader. ReadNextRecord then returns one interchange, with its
 * errors, per call, and OnClose closes the segment reader. InitializeJobContext writes to the
 * segment reader, so it needs Open to have run first. A separate static ReadEnvelope scans a whole
 * file and returns only its envelope segments.
 */
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Dataflow;

internal class EdiFileReader : BaseReader, IRequireJobContext
{
    private readonly EdiReaderWriterOptions EdiOptions;
    private readonly DataflowItemDataEdiFileSource EdiSource;
    private readonly Type SegmentReaderType;
    private EdiSegmentReader SegmentReader;

    public EdiFileReader(DataflowItemDataEdiFileSource ediSource, IFlowRuntimeContext context, Type segmentReaderType = null)
    {
        EdiSource = ediSource;
        Context = context;

        EdiOptions = ediSource.Options.CreateRWOptions();
        SegmentReaderType = segmentReaderType;
    }

    public override void Open()
    {
        // Parameters in the configured path are resolved only when a runtime context exists;
        // otherwise the path is used as written.
        var filePath = Context?.ResolveParameters(EdiSource.FilePath) ?? EdiSource.FilePath;

        SegmentReader = CreateSegmentReader(filePath);
        SegmentReader.UnhandledException += (_, e) => RaiseUnhandledException(e);
        // Any context turns previewing on for the segment reader, whether or not the context
        // itself is previewing.
        if (Context != null) SegmentReader.IsPreviewing = true;
        SegmentReader.Initialize();
    }

    public void InitializeJobContext(Server.Job jobContext)
    {
        // When the context is previewing, the job's maximum record count caps the reader;
        // otherwise the count is set to 0.
        SegmentReader.PreviewCount = Context.IsPreviewing ? jobContext.PreviewSettings.MaxRecordsToProcess : 0;
    }

    protected virtual EdiSegmentReader CreateSegmentReader(string filePath)
    {
        EdiSegmentReader segmentReader = null;

        if (SegmentReaderType == null)
        {
            segmentReader = new EdiSegmentReader(
                filePath,
                EdiSource.EdiFile,
                EdiOptions,
                EdiSource,
                Context);
        }
        else
        {
            // A custom reader type needs a public constructor taking these five arguments in this
            // order, or Activator throws.
            segmentReader = Activator.CreateInstance(
                SegmentReaderType,
                    filePath,
                    EdiSource.EdiFile,
                    EdiOptions,
                    EdiSource,
                    Context)
                as EdiSegmentReader;
        }

        return segmentReader;
    }

    public static EdiSegmentObject[] ReadEnvelope(EdiReaderWriterOptions options, string filePath, Action<UnhandledErrorEventArgs> ue)
    {
        // Without a configured source, the generic "EdiFile" layout is loaded from the partner's
        // persister so that envelope segments can be looked up.
        var ediFile = options.DialectProvider.GetFileLayout(options.Partner.Persister, "EdiFile", null);

        // The reader is disposed once the private overload has read to the end of the file.
        using var er = new EdiSegmentReader(filePath, ediFile, options, null, null);

        er.UnhandledException += (_, info) => { ue.Invoke(info); };
        er.Initialize();

        return ReadEnvelope(options, er, ediFile);
    }

    private static EdiSegmentObject[] ReadEnvelope(EdiReaderWriterOptions options, EdiSegmentReader segmentReader,
        EdiFileMeta ediFile)
    {
        var envelopeSegments = new List<EdiSegmentObject>();

        DelimitedLine line;

        while ((line = segmentReader.Read()) != null)
        {
            var envelopeSegmentMeta = options.DialectProvider.EnvelopeSegments;
            // Only lines whose first field is one of the dialect's envelope segment ids are kept,
            // in file order; all other segments are skipped.
            if (envelopeSegmentMeta.AreAnyEqual(line.FirstField))
            {
                var segment = ediFile.GetSegment(line.FirstField, options.DialectProvider);
                var envelopeSegment = new EdiSegmentObject(segment, line, options.DialectProvider, null);

                envelopeSegments.Add(envelopeSegment);
            }
        }

        return envelopeSegments.ToArray();
    }

    protected override RecordObject ReadNextRecord()
    {
        // Each record is a whole interchange, together with its errors, not a single segment.
        var record = SegmentReader.ReadInterchangeAndErrors();
        return record;
    }

    protected override void OnClose() => SegmentReader.Close();
}
