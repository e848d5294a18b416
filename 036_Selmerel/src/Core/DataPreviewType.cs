/*
 * Preview modes numbered implicitly from Output at 0 to WholeData at 26, so a member inserted
 * mid-list shifts all later values. None of the members carries an attribute.
 */
namespace Selmerel.Core
{
    public enum DataPreviewType
    {
        Output,
        Input,
        Fiftyrows,
        AllData,
        StandardPreview,
        SourceAndInterim,
        Source,
        RawData,
        Processor,
        PipelineDebug,
        Meta,
        AfterOriginalAction,
        ActionPreview,
        Complete,
        Data,
        DefaultSorted,
        FirstLines,
        FirstRecord,
        FullPreview,
        InMemoryPreview,
        MapValidation,
        NextNRecords,
        Preview,
        PreviewGenerateLayout,
        Sample,
        SelectedNode,
        WholeData
    }
}
