// Stand-in for QuaneniaSoftware shared helpers (collection extensions, data grid helpers, WinForms menu items, product/resource bases), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Extensions
{
    public static class ListExtensions
    {
        public static int RemoveAll<T>(this IList<T> list, Predicate<T> match)
        {
            int removed = 0;
            for (int i = list.Count - 1; i >= 0; i--)
                if (match(list[i])) { list.RemoveAt(i); removed++; }
            return removed;
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }
    }
}

namespace QuaneniaSoftware.Windows.Controls.DataGrid
{
    public class ThemedDataGrid : System.Windows.Controls.DataGrid { }

    public static class DataGridExtensions
    {
        public static DataGridRow GetRow(this System.Windows.Controls.DataGrid dataGrid, object item)
            => dataGrid?.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
    }
}

namespace QuaneniaSoftware.WinUICore
{
    public enum WindowsColorSchemeType { VisualStudioToolbox }

    public class UIRendererManager { }

    public class OwnerDrawMenuItem : System.Windows.Forms.ToolStripMenuItem
    {
        public OwnerDrawMenuItem(string text) : base(text) { }
        public OwnerDrawMenuItem(string text, EventHandler onClick) : base(text, null, onClick) { }
    }

    public class OwnerDrawContextMenu : System.Windows.Forms.ContextMenuStrip
    {
        public System.Windows.Forms.ToolStripItemCollection MenuItems => Items;
    }
}

namespace QuaneniaSoftware.WinUICore.Commands
{
    public class CommandEventArgs : EventArgs { }
}

namespace QuaneniaSoftware.Products
{
    public enum AssemblyLicenseType { Bundled, Unbundled }
    public enum AssemblyPlatform { WinForms, Wpf }

    public abstract class AssemblyInfo
    {
        public abstract AssemblyLicenseType LicenseType { get; }
        public abstract AssemblyPlatform Platform { get; }
        public abstract string ProductCode { get; }
        public abstract int ProductId { get; }
    }

    public abstract class SRBase
    {
        private readonly Dictionary<string, string> customStrings = new Dictionary<string, string>();
        public abstract ResourceManager ResourceManager { get; }

        protected void ClearCustomStringsCore() { lock (customStrings) customStrings.Clear(); }
        protected bool ContainsCustomStringCore(string name) { lock (customStrings) return customStrings.ContainsKey(name); }
        protected string GetCustomStringCore(string name) { lock (customStrings) return customStrings.TryGetValue(name, out var value) ? value : null; }
        protected void RemoveCustomStringCore(string name) { lock (customStrings) customStrings.Remove(name); }
        protected void SetCustomStringCore(string name, string value) { lock (customStrings) customStrings[name] = value; }

        protected string GetStringCore(string name, object[] args)
        {
            string text = GetCustomStringCore(name);
            if (text == null)
            {
                try { text = ResourceManager?.GetString(name, CultureInfo.CurrentUICulture); }
                catch (MissingManifestResourceException) { }
            }
            text ??= name;
            return args == null || args.Length == 0 ? text : string.Format(CultureInfo.CurrentCulture, text, args);
        }
    }

    public abstract class SRTextBase : SRBase { }
}

namespace QuaneniaSoftware.Windows.Controls.Rendering { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Windows.Controls.DataGrid.Behaviors { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Windows.Controls.PropertyGrid { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Windows.Controls.Scheduling { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Windows.Media.Animation { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Windows.Input { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Windows.Documents { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Windows.Documents.Predefined { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Windows.Shapes { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Windows.Serialization { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.ComponentModel { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Shared { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Shared.Collections { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Shared.UI { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Internal { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Properties { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Collections.Generic { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Products.Addons.Python { internal static class NamespaceMarker { } }
