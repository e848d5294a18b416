/*
 * Base for XML editor commands. It sets the XmlEditor category, names each command after its
 * runtime type, and enables a command only while the IDE's selected document is an XML editor
 * window. GetDocument casts directly, so any other selected document type throws
 * InvalidCastException.
 */
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
    public abstract class XmlEditorCommandBase : CommandBaseWPF
    {
        public XmlEditorCommandBase()
        {
            Category = "XmlEditor";
            // The base constructor runs first, so subclasses that set Name in their own
            // constructors replace this type-name default.
            Name = GetType().Name;
        }

        protected bool CurrentFileIsXml
        {
            get
            {
                return IdeManager.Instance.SelectedDocument is DocumentWindowXmlEditorWPF;
            }
        }

        protected bool CanLoadSchemas
        {
            get
            {
                return IdeManager.Instance.SelectedDocument is DocumentWindowXmlEditorWPF &&
                       ((DocumentWindowXmlEditorWPF)IdeManager.Instance.SelectedDocument).CanLoadSchemas;
            }
        }

        public override bool Enabled
        {
            get { return CurrentFileIsXml; }
        }

        protected DocumentWindowXmlEditorWPF GetDocument()
        {
            return (DocumentWindowXmlEditorWPF)IdeManager.Instance.SelectedDocument;
        }
    }
}
