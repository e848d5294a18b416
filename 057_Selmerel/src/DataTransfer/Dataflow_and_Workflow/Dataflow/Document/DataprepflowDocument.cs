/*
 * A dataflow document that carries an ATL script alongside the base document data and copies the
 * script's error messages into a string list. Script is excluded from XML serialization, while
 * ScriptErrors is not. VerifyScriptErrors turns the first stored message into a
 * VerificationException. The document creates a DataprepflowPersister as its persister.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.Dataflow_and_Workflow.Dataflow.Document;

public class DataPrepflowDocument : DataflowDocument
{
    private AtlScript _script { get; init; }

    [XmlIgnore]
    public AtlScript Script
    {
        get => _script;
        // Assigning the script also rebuilds ScriptErrors from its Errors, one message per error
        // in the same order; a null script throws here.
        init
        {
            _script = value;
            ScriptErrors = _script.Errors.Select(error => error.Message).ToList();
        }
    }

    public List<string> ScriptErrors { get; set; }

    public DataPrepflowDocument()
        : base() { }

    /// <summary>
    /// Copies the archive, preview action and preview settings from the source document before the
    /// script is set.
    /// </summary>
    public DataPrepflowDocument(DataflowDocument document, AtlScript script)
        : base(document)
    {
        ArchivePath = document.ArchivePath;
        Archive = document.Archive;
        PreviewAction = document.PreviewAction;
        DataPreviewSettings = document.DataPreviewSettings;
        Script = script;
    }

    public void VerifyScriptErrors()
    {
        if (ScriptHasErrors)
        {
            throw new VerificationException(ScriptErrors.FirstOrDefault());
        }
    }

    private bool ScriptHasErrors => ScriptErrors.Any();

    public override IObjectPersister CreatePersister(IProjectContext repository = null)
    {
        return new DataprepflowPersister(repository, false);
    }
}

public class DataprepflowPersister : FlowPersister<DataPrepflowDocument>
{
    public DataprepflowPersister(IProjectContext repository = null, bool isRuntime = false)
        : base(null, "DataPrep", "DatePrep", repository) { }
}
