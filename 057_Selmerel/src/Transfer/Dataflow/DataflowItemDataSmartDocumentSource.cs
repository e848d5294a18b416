/*
 * Defines a dataflow source item that reads a document through SmartSourceReader and carries its
 * settings: a guidance prompt, smart match options, output paths for the source layout and field
 * maps, a matching override file, an override key and PDF extraction options. The flow editor asks
 * SetItemSource for pick lists. The runtime asks CreateFileReader for a reader. Verify checks the
 * file path first and then the match options.
 */
using System.Linq;
using System.Linq.Expressions;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("SmartDocumentSource")]
    public class DataflowItemDataSmartDocumentSource : DataflowItemDataSourceFile
    {
        public Prompt UserGuidancePrompt { get; set; } = new Prompt();

        [ParameterContainer(40)]
        public SmartMatchContext SmartMatchOptions { get; set; } = new SmartMatchContext();

        [Parameterize(73)]
        public FilePath WriteSourceFileLayoutToFile { get; set; } = new FilePath();

        [Parameterize(76)]
        public FilePath WriteFieldMapsToFile { get; set; } = new FilePath();

        [ParameterContainer(82)]
        public MatchingOverrideFile MatchingOverrideFile { get; set; } = new MatchingOverrideFile();

        [ParameterContainer(85)]
	    public PdfExtractionOptions PdfExtractionOptions { get; set; } = new PdfExtractionOptions();

        public DataflowItemDataSmartDocumentSource()
        {
            // Starts with a delimited layout, which agrees with the Delimited record type reported
            // below.
            Layout = new DelimitedLayout();
        }

        public override bool ISupportUniqueHeaders => false;

        public override LayoutBuildingModes SupportedLayoutBuildingModes
        {
            // Keeps every mode the base class allows and adds building the layout from a spec.
            get => base.SupportedLayoutBuildingModes | LayoutBuildingModes.FromSpec;
        }

        protected override IProcessor CreateFileReader(DataflowRuntimeContext context)
        {
            // Passes this item and its FilePath, so a new reader is built on each call.
            return new SmartSourceReader(this, context, FilePath);
        }

        protected override RecordType RecordType => RecordType.Delimited;

        public override bool CanAddElement(string objectPath)
        {
            // objectPath is ignored, and SupportsTreeLayout is always true here, so the answer
            // comes down to whether the item is not a transformation.
            return !IsTransformation && SupportsTreeLayout;
        }

        public override bool FirstRowContainsHeaders => true;

        [Parameterize(37)]
        public UnmappedOutputFieldAction UnmappedOutputFieldAction { get; set; }

        public FileReaderOptions FileReaderOptions { get; set; }

        protected override void SetItemSource(IParameterItemsSourceStateSetter editor, ParameterPropertyInfo parameter)
        {
            base.SetItemSource(editor, parameter);

            // Only these two match-option parameters get extra item sources; any other parameter
            // keeps what the base call set.
            switch (parameter.Name)
            {
                case nameof(SmartMatchContext.MatchSequenceNames):
                    // Choices are the descriptions of the SmartMatchType values, each wrapped as a
                    // selectable item and sorted by name.
                    var matchingTypes = EnumProcessor.GetDescriptions(typeof(SmartMatchType));
                    
                    editor.SetItemSource(() => SmartMatchOptions.MatchSequenceNames,
              
                        matchingTypes.Select(item => new SimpleSelectableItem(item))
                            .OrderBy(item => item.Name));

                    break;

                case nameof(SmartMatchContext.TemplateName):
                    var templates = LlmGenerationTemplate.GetAvailableTemplateNames();

                    editor.SetItemSource(() => SmartMatchOptions.TemplateName,

                        templates.OrderBy(item => item));

                    break;
            }
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Transformation items are exempt from the file path requirement.
            if (!IsTransformation && string.IsNullOrEmpty(FilePath))
            {
                verifier.AddError(Name, "Please specify a valid source file");
            }

            // Match options are verified even after a path error is added, so both problems show
            // up in one pass.
            Verify(verifier, SmartMatchOptions);
        }

        [Parameterize(79)]
        public string OverrideMapKey { get; set; }

        public override bool SupportsTreeLayout => true;
    }
}
