/*
 * Toolbar commands for JsonEditorControlWPF, with one set for JSON and one for XML. Every command
 * is bound to that control type, and the control's FormatType decides the file type and the parser
 * used. The abstract base supplies three checks: a control exists, the editor has text, and the
 * current parse has no errors. Import needs only a control. Copy and Verify also need text.
 * Export, Minify and Beautify need text with no parse errors.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    public abstract class CommandsGenerateSampleText : CommandBaseWPF
    {
        protected readonly JsonEditorControlWPF Control;

        public CommandsGenerateSampleText(JsonEditorControlWPF control)
        {
            // The category comes from the control type, so the JSON and XML commands share one
            // category.
            Category = nameof(JsonEditorControlWPF);
            // Using the runtime type name gives each subclass its own command name.
            Name = GetType().Name;
            Control = control;
        }

        protected bool CanEnable => Control != null && Control.sampleTextEditor.HasText;
        /// <summary>
        /// This check goes through HasCorrectSyntax, which reads JSON or XML parse data depending
        /// on the control's FormatType.
        /// </summary>
        protected bool NoSyntaxErrors => Control != null && Control.HasCorrectSyntax; 

        /// <summary>
        /// Import keeps this base rule unchanged, so it is offered even when the editor is empty,
        /// since importing replaces the text.
        /// </summary>
        public override bool Enabled => Control != null;
    }
    
    public class JsonVisualizerCommandImport : CommandsGenerateSampleText
    {
        public JsonVisualizerCommandImport(JsonEditorControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.JsonVisualizerCommandImport;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ImportJson);
        }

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
        /// Export is offered only when the text parses without errors, so only text that parsed
        /// cleanly is written to a file.
        /// </summary>
        public override bool Enabled => base.Enabled && CanEnable && NoSyntaxErrors;

        protected override void Perform()
        {
            Control?.Export();
        }
    }

    public class JsonVisualizerCommandCopy : CommandsGenerateSampleText
    {
        public JsonVisualizerCommandCopy(JsonEditorControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.JsonVisualizerCommandCopy;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Copy16);
        }

        public override bool Enabled => base.Enabled && CanEnable;

        protected override void Perform()
        {
            // The whole document text is copied to the clipboard.
            Control?.sampleTextEditor.CopyToClipBoard();
        }
    }

    public class JsonVisualizerCommandVerify : CommandsGenerateSampleText
    {
        public JsonVisualizerCommandVerify(JsonEditorControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.JsonVisualizerCommandVerify;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.VerifyJson);
        }

        /// <summary>
        /// Verify stays enabled when there are parse errors, so it can show the first error in the
        /// result label.
        /// </summary>
        public override bool Enabled => base.Enabled && CanEnable;

        protected override void Perform()
        {
            Control?.Verify();
        }
    }

    /// <summary>
    /// Minify and Beautify parse the text as JSON, so they are offered only without parse errors.
    /// </summary>
    public class JsonVisualizerCommandMinify : CommandsGenerateSampleText
    {
        public JsonVisualizerCommandMinify(JsonEditorControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.JsonVisualizerCommandMinify;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.MinifyJson);
        }

        public override bool Enabled => base.Enabled && CanEnable && NoSyntaxErrors;

        protected override void Perform()
        {
            // RemoveIndentation parses the text with Newtonsoft, rewrites it with no whitespace,
            // and then verifies it again.
            Control?.RemoveIndentation();
        }
    }

    public class JsonVisualizerCommandBeautify : CommandsGenerateSampleText
    {
        public JsonVisualizerCommandBeautify(JsonEditorControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.JsonVisualizerCommandBeautify;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.BeautifyJson);
        }

        public override bool Enabled => base.Enabled && CanEnable && NoSyntaxErrors;

        protected override void Perform()
        {
            // AddIndentation parses the text and rewrites it indented, then verifies it again.
            Control?.AddIndentation();
        }
    }

    public class XmlVisualizerCommandImport : CommandsGenerateSampleText
    {
        /// <summary>
        /// The XML commands also take JsonEditorControlWPF; with FormatType set to Xml, that
        /// control imports and exports XML files and checks XML parse data.
        /// </summary>
        public XmlVisualizerCommandImport(JsonEditorControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.XmlVisualizerCommandImport;
            // The XML import command reuses the JSON import icon.
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ImportJson);
        }

        protected override void Perform()
        {
            Control?.Import();
        }
    }

    public class XmlVisualizerCommandExport : CommandsGenerateSampleText
    {
        public XmlVisualizerCommandExport(JsonEditorControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.XmlVisualizerCommandExport;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ExportJson);
        }

        /// <summary>
        /// As with JSON, exporting XML requires text with no parse errors.
        /// </summary>
        public override bool Enabled => base.Enabled && CanEnable && NoSyntaxErrors;

        protected override void Perform()
        {
            Control?.Export();
        }
    }

    public class XmlVisualizerCommandCopy : CommandsGenerateSampleText
    {
        public XmlVisualizerCommandCopy(JsonEditorControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.XmlVisualizerCommandCopy;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Copy16);
        }

        public override bool Enabled => base.Enabled && CanEnable;

        protected override void Perform()
        {
            Control?.sampleTextEditor.CopyToClipBoard();
        }
    }

    public class XmlVisualizerCommandVerify : CommandsGenerateSampleText
    {
        public XmlVisualizerCommandVerify(JsonEditorControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.XmlVisualizerCommandVerify;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.VerifyJson);
        }

        /// <summary>
        /// Verification of XML has the same rule: text is needed, but parse errors are allowed so
        /// they can be shown.
        /// </summary>
        public override bool Enabled => base.Enabled && CanEnable;

        protected override void Perform()
        {
            Control?.Verify();
        }
    }
}
