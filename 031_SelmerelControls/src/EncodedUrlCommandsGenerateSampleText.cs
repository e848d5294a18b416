/*
 * Toolbar commands for the URL-encoded editor. The abstract base binds each command to one editor
 * control and fills in the command's category and name. The two concrete commands copy the editor
 * text to the clipboard or run the control's verification. Both are enabled only when a control
 * exists and its editor holds text.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    public abstract class EncodedUrlCommandsGenerateSampleText : CommandBaseWPF
    {
        protected readonly EncodedUrlEditorControlWPF Control;

        public EncodedUrlCommandsGenerateSampleText(EncodedUrlEditorControlWPF control)
        {
            Category = nameof(EncodedUrlEditorControlWPF);
            // The name is taken from the runtime subclass, so each command here gets a distinct
            // name, for example "EncodedUrlVisualizerCommandVerify".
            Name = GetType().Name;
            Control = control;
        }

        /// <summary>
        /// CanEnable is true only when the editor holds text; the subclasses combine it with
        /// base.Enabled.
        /// </summary>
        protected bool CanEnable => Control != null && Control.sampleTextEditor.HasText;
        protected bool NoSyntaxErrors => Control != null && Control.HasCorrectSyntax;

        public override bool Enabled => Control != null;
    }

    public class EncodedUrlVisualizerCommandCopy : EncodedUrlCommandsGenerateSampleText
    {
        public EncodedUrlVisualizerCommandCopy(EncodedUrlEditorControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.EncodedUrlVisualizerCommandCopy;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Copy16);
        }

        public override bool Enabled => base.Enabled && CanEnable;
        protected override void Perform()
        {
            Control?.sampleTextEditor.CopyToClipBoard();   
        }
    }
    
    public class EncodedUrlVisualizerCommandVerify : EncodedUrlCommandsGenerateSampleText
    {
        public EncodedUrlVisualizerCommandVerify(EncodedUrlEditorControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.EncodedUrlVisualizerCommandVerify;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.VerifyJson);
        }

        /// <summary>
        /// Verify does not require correct syntax, because its job is to report whether the text is
        /// valid or not.
        /// </summary>
        public override bool Enabled => base.Enabled && CanEnable;
        protected override void Perform()
        {
            Control?.Verify();
        }
    }
}
