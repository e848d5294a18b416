/*
 * A base user control that keeps a Project and calls the overridable RefreshView hook each time
 * the Project property is set, so derived controls can rebuild from the new value. It also owns a
 * component container that is disposed with the control, and a small nested holder for a full path
 * and a name.
 */
using System.Windows.Forms;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class BasePackageControl : BaseUserControl, IBuiltInPackageControl
    {
        public BasePackageControl()
        {
            InitializeComponent();
        }

        private Project _Project;

        protected System.ComponentModel.IContainer components;

        public Project Project
        {
            get
            {
                return _Project;
            }
            set
            {
                _Project = value;
                // The new value is stored before RefreshView runs, and the hook runs on every
                // assignment, including null or the same project again.
                RefreshView();
            }
        }

        protected virtual void RefreshView()
        {

        }

        #region [ Dispose ]

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #region [ ItemPath ]
        internal class ItemPath
        {
            public ItemPath(string path, string name)
            {
                FullPath = path;
                Name = name;
            }

            public string FullPath { get; set; }
            public string Name { get; set; }
        }
        #endregion
    }
}
