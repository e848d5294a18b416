/*
 * Builds an AqlEditorManager around the editor control with the current database info. It rebuilds
 * that manager whenever the info is set and again when the control loads.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class AqlEditor : LanguageEditor
    {
        #region Field Members

        /// <summary>
        /// Underlying value for the DbInfo property.
        /// </summary>
        private DatabaseInfo _DbInfo;
        #endregion

        /// <summary>
        /// Replaces any existing Manager. The new one gets the DbInfo held at this moment, so later
        /// changes reach a manager only through the Dbinfo setter.
        /// </summary>
        private void CreateManager()
        {
            this.Manager = new AqlEditorManager(this.editor) { DbInfo = this._DbInfo };
        }
        [Browsable(false)]
        public DatabaseInfo Dbinfo
         {
             get 
             {
                 return this._DbInfo; 
             }
             set
             {
                 this._DbInfo = value;
                 this.CreateManager();
             }
         }

        protected override void OnLoad(EventArgs e)
        {
            // The manager is built before the base load runs, so it exists during base load
            // handling.
            this.CreateManager();
            base.OnLoad(e);
        }
    }
}
