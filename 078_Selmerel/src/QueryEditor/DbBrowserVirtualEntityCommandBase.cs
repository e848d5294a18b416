using System.Windows;

using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Defines the base entity command for virtual entities.
    /// </summary>
    internal abstract class DbBrowserVirtualEntityCommandBase : DbBrowserTableCommandBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DbBrowserVirtualEntityCommandBase"/> class.
        /// </summary>
        protected DbBrowserVirtualEntityCommandBase()
        {
        }

        #endregion
    }
}
