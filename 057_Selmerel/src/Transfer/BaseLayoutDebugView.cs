/*
 * Wraps a layout and exposes its name, reader and writer options, fields, children and referenced
 * layouts as flat properties, copying each collection into a new array for display.
 */
using System.Diagnostics;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class BaseLayoutDebugView
    {
        /// <summary>
        /// Hidden from the debugger so that only the flattened properties below are shown, not the
        /// wrapped layout.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] protected readonly BaseLayout BaseLayout;
        public BaseLayoutDebugView(BaseLayout layout)
        {
            this.BaseLayout = layout;
        }

        public BaseField[] Fields => BaseLayout.Fields.ToArray();

        public string Name => BaseLayout.Name;
        public ReaderOptions ReaderOptions => BaseLayout.ReaderOptions;
        public WriterOptions WriterOptions => BaseLayout.WriterOptions;
        public BaseLayout[] Children => BaseLayout.Children.ToArray();
        public BaseLayout[] Referenced => BaseLayout.Referenced.ToArray();
    }
}
