/*
 * A deploy-project command that differs from its base only in its caption and in returning true
 * from VerifyDeployment.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Versioning;

using Selmerel.WindowsControls;
using Binding = System.Windows.Data.Binding;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Orientation = System.Windows.Controls.Orientation;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandVerifyAndDeployProject : ProjectCommandDeployProject
    {
        #region Constructor

        public ProjectCommandVerifyAndDeployProject()
        {
            Descriptor = Localizable.Commands.ProjectCommandVerifyAndDeployProject;
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// Overrides the base setting so that verification is part of deployment.
        /// </summary>
        protected override bool VerifyDeployment => true;

        #endregion
    }
}
