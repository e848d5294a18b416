/*
 * Base for steps that profile records into an output file. It supplies a default layout and a
 * parameterizable destination file path. It adds that path to the inherited FilePaths and checks
 * it during verification after the base checks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Base class for data profiling
/// </summary>
public abstract class DataflowItemDataProfileBase : DataflowItemDataWithLayout, ICanAddMember
{
    /// <summary>
    /// The "DestinationFile" parameter can replace this path.
    /// </summary>
    [Parameterize("DestinationFile")] 
    public SharedResourceFilePath FilePath { get; set; } = new SharedResourceFilePath();

    public DataflowItemDataProfileBase()
    {
        Layout = new RecordLayout();
    }


    /// <summary>
    /// If true, appends a timestamp to the filename. Used for logs.
    /// </summary>
    public bool AppendDateTimeToFileName { get; set; }

    public override bool CanAddElement(string objectPath)
    {
        // Elements may be added at any object path.
        return true;
    }

    /// <summary>
    /// Adds the destination file to the paths reported by the base class.
    /// </summary>
    public override IEnumerable<FilePath> FilePaths =>
        base.FilePaths.Concat(new[] {FilePath});

    public override FlowActionTemplateType TemplateType =>
        FlowActionTemplateType.Profile;

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        // Checks the destination file after the base checks and reports problems under the
        // OutputFile label.
        VerifyFilePath(name, verifier, FilePath, Localizable.Strings.OutputFile, false);
    }
}
