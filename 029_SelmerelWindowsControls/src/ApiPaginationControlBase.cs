/*
 * Base class for the per-pattern pagination editors, plus the factory that picks the editor for a
 * pattern. Setting ItemData stores the item and calls the virtual RefreshView, which does nothing
 * here; subclasses override it to load their controls from the item. GetElementPaths supplies
 * response field paths for editors that let the user pick a field from the response layout.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.WindowsControls
{
    public class ApiPaginationControlBase : UserControl
    {
        private DataflowItemDataRestOpenApi _ItemData;
        private System.ComponentModel.IContainer components;

        public DataflowItemDataRestOpenApi ItemData
        {
            get { return _ItemData; }
            set
            {
                _ItemData = value;
                // Runs for every assignment, including null, so an override either handles a null
                // item or the caller must not assign one.
                RefreshView();
            }
        }

        public ApiPaginationControlBase()
        {
            InitializeComponent();
        }

        protected virtual void RefreshView()
        {
        }

        /// <summary>
        /// Each path gets the prefix "JSON_Body.", e.g. "meta.next" becomes "JSON_Body.meta.next".
        /// </summary>
        protected List<string> GetElementPaths(IMetaObject layout)
        {
            return layout.GetElementPathsExcludingCollection().Select(s => "JSON_Body." + s).ToList();
        }

        /// <summary>
        /// Callers must accept a null result; ApiPaginationControl then shows no editor.
        /// </summary>
        public static ApiPaginationControlBase CreatePaginationControl(RestPaginationPattern paginationPattern)
        {
            switch (paginationPattern)
            {
                case RestPaginationPattern.Offset:
                    return new ApiPaginationOffsetControl();

                case RestPaginationPattern.Cursor:
                    return new ApiPaginationCursorControl();

                case RestPaginationPattern.NextUrl:
                    return new ApiPaginationNextUrlControl();

                case RestPaginationPattern.PageNumber:
                    return new ApiPaginationPageNumberControl();

                // None and any unlisted value give null, and the caller then leaves the
                // sub-panel area empty.
                case RestPaginationPattern.None:
                default:
                    return null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
