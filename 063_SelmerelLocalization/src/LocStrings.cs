/*
 * Groups the localized sections into one object, and each field starts as a new default instance.
 * The autoLoad constructor replaces the wizard pages, enums and functions with lists read from
 * embedded XML resources. The other sections keep their built-in defaults.
 */
using System.Xml.Serialization;

namespace Selmerel.Localization
{
    /// <summary>
    /// Being used as a service locator for shared localized strings that are accessed from any project.
    /// </summary>
    public class LocStrings
    {
        public LocCalendar Calendar = new();
        public LocCommands Commands = new();
        public LocControls Controls = new();
        public DbBrowser DbBrowser = new();
        public Delimiters Delimiters = new();
        public DocDesc DocDesc = new();
        public DockWin DockWin = new();
        public LocEnumList Enums = new();
        public EntityEditor EntityEditor = new();
        public FileTypeStr FileTypes = new();
        public Templates FlowTemplates = new();
        public LocFunctions Functions= new();
        public Menu Menu = new();
        public LocMessages Messages = new();
        public Mru Mru = new();
        public ProjectBrowser Project = new();
        public LocLiterals Strings = new();
        public TemplateCategories TemplateCategories = new();
        public LocWizardPages WizardPages = new();

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while
        /// deserializing; this one keeps the default sections.
        /// </summary>
        public LocStrings() { }

        public LocStrings(bool autoLoad)
        {
            // With false, the result matches the parameterless constructor.
            if(!autoLoad)
            {
                return;
            }

            // Only these three sections are loaded here; the rest keep the values set by their
            // field initializers.
            WizardPages = LocWizardPages.LoadFromResource();
            Enums = LocEnumList.LoadFromResource();
            Functions = LocFunctions.LoadFromResource();
        }
    }
}
