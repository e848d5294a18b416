/*
 * Base for new-file commands; Enabled is always true, even when no XML document is selected.
 */
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
    public abstract class XmlEditorCommandNewFilesBase : XmlEditorCommandBase
    {
        public override bool Enabled
        {
            get { return true; }
        }
    }
}
