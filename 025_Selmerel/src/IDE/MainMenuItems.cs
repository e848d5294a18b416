/*
 * String keys for locating main menu entries. Top-level menus use a Main. prefix, and each item
 * uses the name of its menu as its prefix, so every key has two dot-separated parts. The values
 * are const, which means they are copied into every assembly that reads them at compile time.
 * Changing a value therefore means rebuilding those assemblies as well.
 */
namespace Selmerel.IDE
{

    /// <summary>
    /// This is a list of string constants that are used to index in to the main menu items.
    /// </summary>
    public static class MainMenuItems
    {
        /// <summary>
        /// Main menu level constants
        /// </summary>
        public const string MainMenu = "Main Menu";
        /// <summary>
        /// The part after Main. in each top-level key matches the prefix of that menu's items; for
        /// example, Main.Edit pairs with Edit.Cut.
        /// </summary>
        public const string Main_File = "Main.File";
        public const string Main_Edit = "Main.Edit";
        public const string Main_View = "Main.View";
        public const string Main_Tools = "Main.Tools";
        public const string Main_Window = "Main.Window";
        public const string Main_Social = "Main.Social";
        public const string Main_Development = "Main.Development";
		public const string Main_Help = "Main.Help";
        public const string Main_Governance = "Main.Governance";

        /// <summary>
        /// Item level constants
        /// </summary>
        public const string Edit_Cut = "Edit.Cut";
        /// <summary>
        /// Edit items; each pairs by prefix with Main_Edit.
        /// </summary>
        public const string Edit_Copy = "Edit.Copy";
        public const string Edit_Paste = "Edit.Paste";
        public const string Edit_Undo = "Edit.Undo";
        public const string Edit_Redo = "Edit.Redo";
        public const string Edit_Find = "Edit.Find";
        public const string Edit_GoTo = "Edit.GoTo";
        public const string Edit_FindReplace = "Edit.FindReplace";

        /// <summary>
        /// File items, covering opening and uploading through saving, printing and exit.
        /// </summary>
        public const string File_Open = "File.Open";
        public const string File_Upload = "File.Upload";

        /// <summary>
        /// Item level constants
        /// </summary>
        public const string File_UploadCommands = "File.UploadCommands";

        public const string File_UploadFolder = "File.UploadFolder";
        public const string File_Close = "File.Close";
        public const string File_PageSetup = "File.PageSetup";
        public const string File_PrintPreview = "File.PrintPreview";
        public const string File_Print = "File.Print";
        public const string File_Exit = "File.Exit";
        public const string File_Save = "File.Save";
        public const string File_SaveAs = "File.SaveAs";
        public const string File_SaveAll = "File.SaveAll";
        public const string File_NewObject = "File.NewObject";
        public const string File_NewObjectExpander = "File.NewObjectExpander";
        public const string File_FileMruList = "File.FileMruList";
        public const string File_SaveObjectGrouped = "File.SaveObjectGrouped";

        /// <summary>
        /// Window items covering docking states, hiding, closing all documents, and resetting or
        /// saving the layout.
        /// </summary>
        public const string Window_Floating = "Window.Floating";
        public const string Window_Dockable = "Window.Dockable";
        public const string Window_TabbedDocument = "Window.TabbedDocument";
        public const string Window_AutoHide = "Window.AutoHide";
        public const string Window_Hide = "Window.Hide";
        public const string Window_AutoHideAll = "Window.AutoHideAll";
        public const string Window_CloseAllDocuments = "Window.CloseAllDocuments";
        public const string Window_ResetWindowLayout = "Window.ResetWindowLayout";
        public const string Window_SetAsDefaultWindowLayout = "Window.SetAsDefaultWindowLayout";
        /// <summary>
        /// A placeholder slot inside the Window menu for the canvas colour entry.
        /// </summary>
        public const string Window_ChangeCanvasColorPlaceHolder = "Window.ChangeCanvasColorPlaceHolder";

        public const string View_FullScreen = "View.FullScreen";
        public const string View_Toolbars = "View.Toolbars";
        public const string Window_VisualThemes = "Window.VisualThemes";
        public const string View_DockableWindows = "View.DockableWindows";
        /// <summary>
        /// Each PlaceHolder key names an item in the Tools, Social, Development, Help or Governance
        /// menu and pairs with that menu's Main. key.
        /// </summary>
        public const string Tools_PlaceHolder = "Tools.PlaceHolder";
        public const string Social_PlaceHolder = "Social.PlaceHolder";
        public const string Development_PlaceHolder = "Development.PlaceHolder";
        public const string Help_PlaceHolder = "Help.PlaceHolder";
        public const string Governance_PlaceHolder = "Governance.PlaceHolder";

        /// <summary>
        /// Separator key that uses the Main. prefix but names no top-level menu.
        /// </summary>
        public const string Main_Separator = "Main.Separator";
    }
}
