/*
 * Registers the Comment annotation template in the resources category. It hides the general
 * options and is edited on one annotation page.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateComment : DataflowTemplateBase
{
    public DataflowTemplateComment()
    {
        Category = Localizable.TemplateCategories.Resources;
        Name = "Comment";
        Descriptor = Localizable.FlowTemplates.Comment;
        Image = IconManager.GetImage("CommentIcon");
        // Annotation is the template type set here, distinct from the transformation and
        // data-comparison types.
        TemplateType = FlowActionTemplateType.Annotation;
        HideGeneralOptions = true;
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageAnnotationWPF)
        };
    }
}
