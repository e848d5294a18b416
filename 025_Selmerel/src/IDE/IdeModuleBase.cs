/*
 * Base for IDE modules, holding the commands, windows, toolbars, menus, document types, templates,
 * modes and MRU tags that a module contributes. Name defaults to the runtime type name. Each
 * command inserted into Commands is passed on to IdeManager.Instance as it is added, so that
 * instance must exist first. Init is an empty hook for subclasses.
 */
using System.Collections.Generic;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.IDE
{
    public class IdeModuleBase : IIdeModule
    {
        public ModuleCommandList Commands { get; } = new ModuleCommandList();

        public List<DockableWindowProperties> DockableWindows { get; } =
            new List<DockableWindowProperties>();

        public List<ISelmerelDockableToolBar> Toolbars { get; } = new List<ISelmerelDockableToolBar>();

        public List<ISelmerelPopupMenu> PopupMenus { get; } = new List<ISelmerelPopupMenu>();

        public List<DocumentWindowProperties> DocumentWindowTypes { get; } =
            new List<DocumentWindowProperties>();

        public DocumentTemplateList DocumentTemplates { get; } = new DocumentTemplateList();

        public List<string> BarManagerModes { get; } = new List<string>();
        public List<FileMruInfo> FileMruTags { get; } = new List<FileMruInfo>();

        public IdeModuleBase()
        {
            Name = GetType().Name;
            // This is hooked before any derived constructor body runs, so commands a subclass adds
            // there also reach the manager.
            Commands.CommandAdded += Commands_CommandAdded;
        }

        private void Commands_CommandAdded(object sender, CommandListEventArgs e)
        {
            IdeManager.Instance.AddCommand(e.Command);
        }

        /// <summary>
        /// Gets or Sets the name of the component.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether license is verified.
        /// </summary>
        public bool LicenseVerified { get; set; }

        /// <summary>
        /// Initializes the components.
        /// </summary>
        public virtual void Init()
        { }

        /// <summary>
        /// Skips info when an entry with the same MruTag already exists, so the first registration
        /// for a tag is the one kept.
        /// </summary>
        public void AddMruTag(FileMruInfo info)
        {
            foreach (var mruInfo in FileMruTags)
            {
                if (mruInfo.MruTag == info.MruTag)
                    return;
            }
            FileMruTags.Add(info);
        }
    }
}
