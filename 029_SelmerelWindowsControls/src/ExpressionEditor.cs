/*
 * Language editor whose manager is an ExpressionEditorManager configured from three settings: the
 * interpreter, interpolation, and parent-only listing. Setting any of them rebuilds the manager,
 * so the newest values always reach it. Without an interpreter there is no manager at all.
 */
using System;
using System.ComponentModel;
using QuaneniaSoftware.Drawing;
using QuaneniaSoftware.SyntaxEditor;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class ExpressionEditor : LanguageEditor
    {
        #region Field Members

        private bool _IsInterpolated;

        private NetInterpreter _Interpreter;

        private bool parentOnly;

        #endregion

        protected override void CreateEditorManager()
        {
            // While Interpreter is null, Manager is null, so ReturnType and ErrorInfo return null
            // until an interpreter is assigned.
            Manager = Interpreter == null ? null : new ExpressionEditorManager(editor){IsInterpolated = this.IsInterpolated, Interpreter = this.Interpreter, IsParentOnly = ParentOnly};
        }

        [Browsable(true)]
        public bool IsInterpolated
        {
            get { return this._IsInterpolated; }
            set
            {
                this._IsInterpolated = value;
                CreateEditorManager();
            }
        }

        /// <summary>
        /// This is null whenever the manager is absent or is not an ExpressionEditorManager.
        /// </summary>
        public Type ReturnType => (Manager as ExpressionEditorManager)?.ReturnType;

        /// <summary>
        /// It is hidden from the property grid and not written by the designer, so it has to be
        /// assigned in code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NetInterpreter Interpreter
        {
            get { return _Interpreter; }
            set
            {
                _Interpreter = value;
                CreateEditorManager();
            }
        }

        [Browsable(true)]
        public bool ParentOnly
        {
            get { return this.parentOnly; }
            set
            {
                this.parentOnly = value;
                CreateEditorManager();
            }
        }

        public LangErrorInfo ErrorInfo => Manager?.ErrorInfo;
        
    }
}
