/*
 * Wizard setting that carries an API set and an operation. The tree node and browser control are
 * excluded from XML serialization.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.TransferFlowUI;

namespace Selmerel.QueryEditor
{
    public class OpenApiSetting : WizardSetting
    {
        public RestApiSet RestApiSet { get; set; }

        public RestOperation RestOperation { get; set; }

        [XmlIgnore()]
        public TreeNode TreeNode { get; set; }
        [XmlIgnore()]
        public ApiBrowsersControl ApiBrowsersControl { get; set; }
    }
}
