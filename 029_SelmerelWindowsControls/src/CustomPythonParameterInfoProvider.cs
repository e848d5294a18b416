/*
 * Replaces the items of each parameter info session with signature items whose content comes from
 * CustomContentProvider, so signature tooltips use the themed HTML rendering. The base provider
 * fills the session first, and each item's Tag is then carried over to a new item in the same
 * order.
 */
using QuaneniaSoftware.Text.Languages.Python.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using System.Collections.Generic;

namespace Selmerel.WindowsControls
{
    public class CustomPythonParameterInfoProvider
    : PythonParameterInfoProvider
    {
        protected override bool OnSessionOpening(IParameterInfoSession session)
        {
            // Base must run first because it populates session.Items, and its return value is
            // passed through unchanged.
            var overrideDefaultStyle = base.OnSessionOpening(session);

            // Iterate the items in the session
            var list = new List<QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.SignatureItem>();
            foreach (var item in session.Items)
            {
                // Create an item whose content provider supplies custom tooltip content
                var styledItem = new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.SignatureItem(
                    new CustomContentProvider()
                    {
                        Tag = item.Tag
                    });

                list.Add(styledItem);
            }

            // The items are swapped only after the loop, so session.Items is not changed while it
            // is being enumerated.
            session.Items.Clear();

            foreach(var item in list) 
            {
                session.Items.Add(item);
            }

            return overrideDefaultStyle;
        }
    
    }
}
