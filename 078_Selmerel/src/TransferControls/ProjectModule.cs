/*
 * Registers the project feature set with the IDE: commands and a menu link, recent-file
 * categories, dockable tool windows, document window types and document templates. The constructor
 * runs the four registration steps once, in a fixed order. Some dockable windows depend on the
 * license package as it is read at that moment, so the set of windows is fixed when the module is
 * constructed. LicenseCode names the license item this module is tied to.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.QueryEditor;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class ProjectModule : IdeModuleBase, ILicensedModule
    {
        public ProjectModule()
        {
            AddCommandsToMenuItems();
            AddDockableWindows();
            AddDocumentWindows();
            AddDocumentWindowTypes();
        }

        public string LicenseCode => "ModuleProject";

        private void AddDocumentWindows()
        {
            // Registered by window type alone, with no file types or new-file prefix, unlike the
            // entries in AddDocumentWindowTypes.
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowLineageWpf)));
        }

        private void AddCommandsToMenuItems()
        {
            Commands.Add(new ProjectCommandNewDataModelProject());
            Commands.Add(new ProjectCommandNewProject());
            Commands.Add(new ProjectCommandNewVirtualizationProject());
            // The lookup and cast assume that a File.NewObjectExpander command already exists and
            // implements ISelmerelBarExpanderButtonCommand; otherwise this line throws from the
            // constructor.
            var manager = IdeManager.Instance;
            ((ISelmerelBarExpanderButtonCommand)manager.BarManager.Commands["File.NewObjectExpander"]).CommandLinks.Add(manager.MakeLink("Project.NewProject"));
            // Adds two recent-file categories, one for projects and one for deployment config
            // files.
            AddMruTag(new FileMruInfo("&Projects", "IconMissing16"));
            AddMruTag(new FileMruInfo(Localizable.Mru.ConfigFile, Localizable.Images.ConfigFile, "Deployment Confi&g File"));
        }

        private void AddDockableWindows()
        {
            // Each tool window gets a key, a dock side, a menu group and a Ctrl+Alt shortcut
            // letter. The letters used in this method are P, O, H, B, S, F, Y and Z, so a new
            // window needs a letter not already taken.
            DockableWindows.Add(new DockableWindowProperties("ProjectExplorer", Localizable.DockWin.ProjectExplorer, DockPosition.Left,
                typeof(ProjectControlWPF), AKeys.Control | AKeys.Alt | AKeys.P)
            {
                GroupName = "Project",
                SubMenuName = Localizable.DockWin.ProjectGroup
            });

            DockableWindows.Add(new DockableWindowProperties("LineageBuilder", Localizable.DockWin.LineageBuilder, DockPosition.Bottom,
                typeof(Selmerel.ServerManager.BackgroundTaskOutputControlWpf), AKeys.Control | AKeys.Alt | AKeys.O)
            {
                GroupName = "Project",
                SubMenuName = Localizable.DockWin.ProjectGroup
            });

            DockableWindows.Add(new DockableWindowProperties("ShowHistory", Localizable.DockWin.History, DockPosition.Right,
                typeof(Selmerel.QueryEditor.Git.GitHistoryControlWPF), AKeys.Control | AKeys.Alt | AKeys.H)
            {
                GroupName = "Project",
                SubMenuName = Localizable.DockWin.SourceControl
            });

            // These two browsers are registered only when the current package is a QA or
            // experimental build.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                DockableWindows.Add(new DockableWindowProperties("LineageImpactBrowser", Localizable.DockWin.LineageImpactBrowser, DockPosition.Bottom,
                typeof(LineageImpactBrowserControlWPF), AKeys.Control | AKeys.Alt | AKeys.B)
                {
                    GroupName = "Project",
                    SubMenuName = Localizable.DockWin.ProjectGroup
                });

                DockableWindows.Add(new DockableWindowProperties("ProjectFindAll", Localizable.DockWin.ProjectFindAll, DockPosition.Bottom,
                typeof(FindAllBrowserControlWPF), AKeys.Control | AKeys.Alt | AKeys.S)
                {
                    GroupName = "Project",
                    SubMenuName = Localizable.DockWin.ProjectGroup
                });
            }

            DockableWindows.Add(new DockableWindowProperties("RESTApiBrowser", Localizable.DockWin.RESTApiBrowser, DockPosition.Right,
                typeof(QueryEditor.ApiBrowsersControlWPF), AKeys.Control | AKeys.Alt | AKeys.F)
            {
                GroupName = "Project",
                SubMenuName = Localizable.DockWin.DataServicesGroup
            });

            // The Git changes and branches browsers are registered only when the ModuleGit item is
            // licensed.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleGit"))
            {
                DockableWindows.Add(new DockableWindowProperties("GitChangesBrowser",
                    Localizable.DockWin.GitChangesBrowser, DockPosition.Right, typeof(QueryEditor.GitChangesBrowserControlWPF),
                    AKeys.Control | AKeys.Alt | AKeys.Y)
                {
                    GroupName = "Project",
                    SubMenuName = Localizable.DockWin.GitGroup
                });

                DockableWindows.Add(new DockableWindowProperties("GitBranchesBrowser",
                    Localizable.DockWin.GitBranchesBrowser, DockPosition.Right, typeof(QueryEditor.GitBranchesBrowserControlWPF),
                    AKeys.Control | AKeys.Alt | AKeys.Z)
                {
                    GroupName = "Project",
                    SubMenuName = Localizable.DockWin.GitGroup
                });
            }
        }

        #region DocumentWindows

        public void AddDocumentWindowTypes()
        {
            // Config files open in the config file editor, and the template registered next lets
            // users create new ones.
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(Selmerel.ServerManager.DocumentWindowConfigFileEditorWPF),
                    new[] { FileType.ConfigFile },
                    Localizable.DocDesc.ConfigFile.NewFilePrefix
                    ));
            DocumentTemplates.Add(new DocumentTemplateConfigFile());

            // Project files map to the base document window type.
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowBaseWPF),
                    new[] { FileType.Project },
                    Localizable.DocDesc.ProjectFile.NewFilePrefix
                    ));

            // Synonym group files get a template flagged as text, which opens in the general
            // editor.
            DocumentTemplates.Add(Localizable.DocDesc.SynonymFile.Name, typeof(Selmerel.QueryEditor.DocumentWindowGeneralEditorWPF),
                FileType.SynonymGroup, DocumentTemplateFlags.Text, "TextFile");
        }
        #endregion
    }
}
