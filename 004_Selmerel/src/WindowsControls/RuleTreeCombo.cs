/*
 * Supplies the TreeCombo base with a new ObjectTree through the overridden m_tree property.
 */
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    public class RuleTreeCombo : TreeCombo
    {
        protected override ObjectTree m_tree { get; } = new ObjectTree();

        public RuleTreeCombo() : base()
        {
        }
    }
}
