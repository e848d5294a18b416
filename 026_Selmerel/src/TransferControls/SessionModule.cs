/*
 * Registers the Session module as a licensed module under the licence code "Session". Its commands
 * come from the types derived from SessionCommandBase, and its MRU entry uses the missing-icon
 * image name.
 */
using System;
using Selmerel.Core;
using Selmerel.Packaging;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class SessionModule : DiagramModuleBase, ILicensedModule
    {
        protected override Type CommandType => typeof(SessionCommandBase);

        /// <summary>
        /// This name is the Category "Session" and the Name "NewSession" that SessionCommandNew
        /// sets.
        /// </summary>
        protected override string NewCommandName => "Session.NewSession";

        protected override FileMruInfo ModuleMruInfo =>
            new(Mru.Session, "IconMissing16", "&Session");
        
        public string LicenseCode => "Session";

        private void AddFileMruTags()
        {
        }

        protected override void AddDockableWindows()
        {
        }

        protected override void AddDocumentWindowTypes()
        {
        }
    }
}
