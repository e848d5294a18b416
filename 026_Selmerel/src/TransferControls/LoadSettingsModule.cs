/*
 * Registers the load settings module with the IDE. Its commands are the types that derive from
 * LoadSettingsCommandBase, and its new-command name joins two localized strings. It adds MRU info,
 * a load settings browser docked left and opened with Ctrl+Alt+L in the "Transfer" group, and a
 * document window type for .Dls files together with its template. Its license code is
 * "ModuleLoadSettings".
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class LoadSettingsModule : DiagramModuleBase, ILicensedModule
    {
        protected override Type CommandType
        {
            get { return typeof(LoadSettingsCommandBase);}
        }

        protected override string NewCommandName
        {
            get
            {
                return Localizable.Strings.LoadSettings12 + Localizable.Strings.NewLoadSettings;
            }
        }

        protected override FileMruInfo ModuleMruInfo
        {
            // Each read of this property builds a new FileMruInfo.
            get { return new FileMruInfo(Localizable.Mru.LoadSettings, Localizable.Strings.LoadSettings11, Localizable.Strings.LoadSetting1);}
        }

        protected override void AddDockableWindows()
        {
            DockableWindows.Add(new DockableWindowProperties("LoadSettingsBrowser", Selmerel.Localization.Localizable.DockWin.LoadSettingsBrowser, DockPosition.Left, typeof(LoadSettingsBrowserControl), Keys.Control | Keys.Alt | Keys.L) {GroupName = "Transfer"});
        }

        protected override void AddDocumentWindowTypes()
        {
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowLoadSettings), FileType.Dls,
                Selmerel.Localization.Localizable.DocDesc.LoadSettings.NewFilePrefix , "LoadSettingsDocument"));
            // The window type and the document template are registered together, so .Dls files can
            // be both opened and created.
            DocumentTemplates.Add(new DocumentTemplateLoadSettings());
        }

        public string LicenseCode => "ModuleLoadSettings";
    }
}
