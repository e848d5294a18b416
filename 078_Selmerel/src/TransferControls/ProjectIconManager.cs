/*
 * Builds and caches the images that the project tree shows. At first access, the single instance
 * fills a 16x16 image list keyed by file-type name or fixed names. It then adds a warning-overlaid
 * copy of each image under the key plus "_Missing". It also pairs version-control states with
 * status icons. Callers turn an item name, folder state or action template name into an image key.
 * The lookups for action templates add images to the same list as they are needed. Version-control
 * flag combinations are reduced by priority to one primary action, which is matched by index
 * against the paired lists.
 */
using System.Collections.Generic;
using Selmerel.BaseControls.ImageList;
using Selmerel.Core;
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Windows.Media;
using Selmerel.IDE;
using Selmerel.UserInterface;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectIconManager
    {
        /// <summary>
        /// Appended to any base key to get its warning-overlaid variant; for example, "Sql" becomes
        /// "Sql_Missing".
        /// </summary>
        public const string MissingSuffix = "_Missing";
        /// <summary>
        /// Created lazily by Instance on first access and then reused.
        /// </summary>
        private static ProjectIconManager _Instance;
        private ImageSource NotFoundInFileSystemIcon;
        public ImageListWPF StateImageList;
        private const string ElementName = "Column";
        private const string CompositeComponentName = "CompositeFieldComponent";
        private const string ObjectName = "Table";
        private const string RefObjectName = "Ref";
        private const string ChildObjectName = "Child";
        /// <summary>
        /// ImageActions and VcIcons are parallel lists: entry i of one belongs to entry i of the
        /// other, which GetVcImageIndex relies on.
        /// </summary>
        public List<VcActionType> ImageActions = new List<VcActionType>();
        public List<ImageSource> VcIcons = new List<ImageSource>();

        private ProjectIconManager()
        {
            // The file image list is built before the version-control icons; the two do not depend
            // on each other.
            ImageList = CreateFileImageList();
            AddVcIcons();
        }

        public static ProjectIconManager Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new ProjectIconManager();

                return _Instance;
            }
        }

        public ImageListWPF ImageList { get; }

        private ImageListWPF CreateFileImageList()
        {
            // Every image in this list is 16x16 pixels.
            var list = new ImageListWPF(new System.Windows.Size(16, 16));

            // AddImage skips keys that already exist, so the first registration for a key wins;
            // several file types share one image but keep distinct keys.
            AddImage(list, FileType.Unknown, Localizable.Images.UnknownFileType16);
            AddImage(list, FileType.Wf, Localizable.Images.Workflow16);
            AddImage(list, FileType.WorkflowLegacy, Localizable.Images.Workflow16);
            AddImage(list, FileType.Df, Localizable.Images.Dataflow16);
            AddImage(list, FileType.Aif, Localizable.Images.AiFlowIconSmall);
            AddImage(list, FileType.LegacyAiFlow, Localizable.Images.AiFlowIconSmall);
            AddImage(list, FileType.PromptAgent, Localizable.Images.PromptAgentIconSmall);
            AddImage(list, FileType.LegacyAiTemplate, Localizable.Images.AiTemplateIconSmall);
            AddImage(list, FileType.Agnt, Localizable.Images.AiTemplateIconSmall);
            AddImage(list, FileType.Mdl, Localizable.Images.DataModel16);
            AddImage(list, FileType.DataModelMapping, Localizable.Images.DataModelMappings16);
            AddImage(list, FileType.Sf, Localizable.Images.Subflow16);
            AddImage(list, FileType.Rmd, Localizable.Images.DataModel16);
            AddImage(list, FileType.Task, Localizable.Images.Transfer16);
            AddImage(list, FileType.Xml, Localizable.Images.XmlFile16);
            AddImage(list, FileType.Xsd, Localizable.Images.Schema16);
            AddImage(list, FileType.Sql, Localizable.Images.SQL16);
            AddImage(list, FileType.Txt, Localizable.Images.TextFile16);
            AddImage(list, FileType.Project, Localizable.Images.Project16);
            AddImage(list, FileType.Sact, Localizable.Images.SharedAction);
            AddImage(list, FileType.ErrorChecker, Localizable.Images.Compile16);
            AddImage(list, FileType.LoadSetting, Localizable.Images.LoadSettings);
            AddImage(list, FileType.Database, Localizable.Images.Database16);
            AddImage(list, FileType.DataBaseModel, Localizable.Images.DataModelVirtualFile);
            // These entries are keyed by image-name strings rather than FileType names.
            AddImage(list, Localizable.Images.Project, Localizable.Images.Project16);
            AddImage(list, Localizable.Images.ClosedFolder, Localizable.Images.FolderIcon);
            AddImage(list, Localizable.Images.OpenFolder, Localizable.Images.FolderOpenIcon);
            AddImage(list, FileType.EdiPartner, Localizable.Images.EdiPartner);
            AddImage(list, FileType.EdiRepository, Localizable.Images.Repository16);
            AddImage(list, FileType.ReportMinerFile, Localizable.Images.ReportMinerFile);
            AddImage(list, FileType.HttpConfig, Localizable.Images.ConfigFile);
            AddImage(list, FileType.Scheduler, Localizable.Images.Task16);
            AddImage(list, FileType.ReverseEngineering, Localizable.Images.ReverseEngineer);
            AddImage(list, FileType.API, Localizable.Images.ApiIcon2);
            AddImage(list, FileType.DependencyConfiguration, Localizable.Images.DepConfig2);
            AddImage(list, FileType.Dp, Localizable.Images.DataPrep);
            AddImage(list, FileType.Dashboard, Localizable.Images.VisualizationDashboard);
            AddImage(list, FileType.AnalyticsWorkbenchFile, Localizable.Images.DataAnalyticsDocument);
            AddImage(list, FileType.CatalogInActive, Localizable.Images.CatalogInActive);
            AddImage(list, FileType.Catalog, Localizable.Images.Catalog);
            AddImage(list, FileType.AiToolFlow, Localizable.Images.AiToolFlow20);
            AddImage(list, FileType.LegacyToolAiFlow, Localizable.Images.AiToolFlow20);
            AddImage(list, Localizable.Images.ActionsNode, Localizable.Images.ActionsNode);
            // The rule-tree node kinds use the private string constants above as keys.
            AddImage(list, ElementName, Localizable.Images.RuleElement16);
            AddImage(list, CompositeComponentName, Localizable.Images.RuleSubElement16);
            AddImage(list, ObjectName, Localizable.Images.RuleObject16);
            AddImage(list, RefObjectName, Localizable.Images.RuleReferencedObject16);
            AddImage(list, ChildObjectName, Localizable.Images.RuleObjectCollection16);

            // FallBackImage is set to the unknown-file-type icon, the same image registered under
            // the Unknown key.
            list.FallBackImage = IconManager.GetImage(Localizable.Images.UnknownFileType16);
            var missingOverlayIcon = IconManager.GetImage(Localizable.Images.Warning16);
            var missingIconDic = new Dictionary<string, ImageSource>();

            // The overlays are gathered in a separate dictionary first, so that list.Images is not
            // modified while its keys are being enumerated.
            foreach (var key in list.Images.Keys)
            {
                var manipulator = new ImageManipulator((ImageSource)list.Images[key]);
                var composite =
                    new SelmerelDynamicImage();

                // The warning icon is drawn over the bottom-right corner of the base image.
                composite.Source = manipulator.SuperImposeImage(missingOverlayIcon, ImagePosition.BottomRight);

                composite.Tag = key + MissingSuffix;

                // Guards against adding the same derived key twice.
                if (!missingIconDic.ContainsKey((string)composite.Tag))
                    missingIconDic.Add((string)composite.Tag, composite.Source);
            }

            foreach (var key in missingIconDic.Keys)
            {
                var image = missingIconDic[key];

                // An existing key with that name is left untouched; action images added later
                // through GetActionImageKey get no "_Missing" variant.
                if (!list.Images.ContainsKey(key))
                    list.Images.Add(key, image);
            }

            return list;
        }


        private void AddVcIcons()
        {
            AddVcIcon(VcActionType.Add, IconManager.GetImage(Localizable.Images.ItemAdd16));
            AddVcIcon(VcActionType.CheckOut, IconManager.GetImage(Localizable.Images.ItemCheckedOut16));
            AddVcIcon(VcActionType.CheckIn, IconManager.GetImage(Localizable.Images.ItemCheckedIn16));
            AddVcIcon(VcActionType.Move, IconManager.GetImage(Localizable.Images.MoveItem12));
            AddVcIcon(VcActionType.CheckedOutToOtherUser, IconManager.GetImage(Localizable.Images.ItemCheckedOutByOther16));
            // Kept outside the parallel lists; GetVcIcon returns it for items missing on disk.
            NotFoundInFileSystemIcon = IconManager.GetImage(Localizable.Images.Warning12);

            // Created empty; nothing in this class fills it.
            StateImageList = new ImageListWPF();
        }

        /// <summary>
        /// Appends to both lists together, which keeps their indices aligned.
        /// </summary>
        private void AddVcIcon(VcActionType actionType, ImageSource image)
        {
            VcIcons.Add(image);
            ImageActions.Add(actionType);
        }

        public string GetImageKey(string itemName)
        {
            // The file type comes from the item name.
            var fileType = itemName.GetFileType();

            // A name maps to its own type key only if that type is known and has a non-null
            // document template, or if it is ReverseEngineering; otherwise it falls back to
            // "Unknown".
            if (fileType != FileType.Unknown && IdeManager.Instance.DocumentTemplates[fileType] != null ||
                fileType == FileType.ReverseEngineering)
                return itemName.GetFileType().ToString();

            return FileType.Unknown.ToString();
        }

        public ImageSource GetImage(string itemName)
        {
            string imageKey = GetImageKey(itemName);

            if (imageKey == null) return null;

            return (ImageSource)ImageList.Images[imageKey];
        }

        public string GetFolderImageKey(bool isOpen = false)
        {
            // These return literal keys, so a lookup finds a folder image only if they equal the
            // keys registered from Localizable.Images.ClosedFolder and OpenFolder.
            if (!isOpen)
                return "ClosedFolder";

            return "OpenFolder";
        }

        public System.Windows.Media.ImageSource GetActionImage(string actionTemplateName)
        {
            // A template that is not loaded gets the generic missing icon, without calling Get.
            if (!FlowTemplateLoader.Instance.Contains(actionTemplateName))
                return IconManager.MissingIconImage;

            try
            {
                // The as-cast yields null if the template's Image is not an ImageSource.
                return FlowTemplateLoader.Instance.Get(actionTemplateName).Image as ImageSource;
            }
            catch (TransferException)
            {
                // A TransferException while loading the template falls back to the
                // unknown-file-type icon.
                return IconManager.GetImage(Localizable.Images.UnknownFileType16);
            }
        }

        public string GetActionImageKey(string actionTemplateName)
        {
            // Caches lazily: the first call for a template name stores its image, and later calls
            // only return the name, so the stored image never changes afterwards.
            if (ImageList.Images.ContainsKey(actionTemplateName))
                return actionTemplateName;

            ImageList.Images.Add(actionTemplateName, GetActionImage(actionTemplateName));

            return actionTemplateName;
        }

        public ImageSource GetVcIcon(VcActionType action, bool itemMissingOnDisk = false)
        {
            // The index is -1 for None and for a primary action of MissingOnDisk, because neither
            // is in ImageActions; both yield null even when itemMissingOnDisk is true.
            var index = GetVcImageIndex(action);

            if (index < 0)
                return null;

            // Being missing on disk takes priority over the version-control icon once a valid
            // index is found.
            if (itemMissingOnDisk)
                return NotFoundInFileSystemIcon;

            return action == VcActionType.None ? null : VcIcons[index];
        }

        /// <summary>
        /// Reduces a combination of flags to one action in this priority: Add, Move, CheckOut,
        /// CheckedOutToOtherUser, MissingOnDisk. For example, Move|CheckOut returns Move.
        /// </summary>
        public static VcActionType GetPrimaryAction(VcActionType action)
        {
            if (action == VcActionType.None)
                return VcActionType.None;

            if (action.HasFlag(VcActionType.Add))
                return VcActionType.Add;

            if (action.HasFlag(VcActionType.Move))
                return VcActionType.Move;

            if (action.HasFlag(VcActionType.CheckOut))
                return VcActionType.CheckOut;

            if (action.HasFlag(VcActionType.CheckedOutToOtherUser))
                return VcActionType.CheckedOutToOtherUser;

            if (action.HasFlag(VcActionType.MissingOnDisk))
                return VcActionType.MissingOnDisk;

            // A non-None value with none of the checked flags is treated as CheckIn.
            return VcActionType.CheckIn;
        }

        public int GetVcImageIndex(VcActionType action)
        {
            var primaryAction = GetPrimaryAction(action);

            // This is a linear search over five entries; it returns the first match.
            for (var i = 0; i < ImageActions.Count; i++)
            {
                if (ImageActions[i] == primaryAction)
                    return i;
            }

            return -1;
        }

        private void AddImage(ImageListWPF list, FileType fileType, string imageName)
        {
            // The key is the enum name, which matches what GetImageKey returns for that type.
            if (!list.Images.ContainsKey(fileType.ToString()))
                list.Images.Add(fileType.ToString(), IconManager.GetImage(imageName));
        }

        private void AddImage(ImageListWPF list, string imageKey, string imageName)
        {
            // String-keyed variant for folder, node and rule images; it also skips duplicates.
            if (!list.Images.ContainsKey(imageKey))
                list.Images.Add(imageKey, IconManager.GetImage(imageName));
        }
    }
}
