using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Base class for the JSON editor's toolbar commands. Enabled is polled by the editor's
    /// one-second timer.
    /// </summary>
    public abstract class CommandsGenerateSampleText : CommandBaseWPF
    {
        protected readonly JsonEditorControlWPF Control;

        public CommandsGenerateSampleText(JsonEditorControlWPF control)
        {
            Category = nameof(JsonEditorControlWPF);
            Name = GetType().Name;
            Control = control;
        }

        protected bool CanEnable => Control != null && Control.sampleTextEditor.HasText;
        /// <summary>
        /// Reading this runs the editor's parse check again.
        /// </summary>
        protected bool NoSyntaxErrors => Control != null && Control.HasCorrectSyntax; 

        public override bool Enabled => Control != null;
    }
    
    public class JsonVisualizerCommandImport : CommandsGenerateSampleText
    {
        public JsonVisualizerCommandImport(JsonEditorControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.JsonVisualizerCommandImport;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ImportJson);
        }

        /// <summary>
        /// Import stays enabled even with an empty editor, because it supplies new text.
        /// </summary>
        protected override void Perform()
        {
            Control?.Import();
        }
    }

    public class JsonVisualizerCommandExport : CommandsGenerateSampleText
    {
        public JsonVisualizerCommandExport(JsonEditorControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.JsonVisualizerCommandExport;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ExportJson);
        }
        /// <summary>
        /// Export is offered only for non-empty text that has no parse errors.
        /// </summary>
        public override bool Enabled => base.Enabled && CanEnable && NoSyntaxErrors;

        protected override void Perform()
        {
            Control?.Export();
        }
    }

}
