/*
 * Holds the active set of localized strings in static state and exposes its sections through
 * shortcut properties. The static constructor loads the embedded defaults. Setting
 * LocalizedStringFile, directly or through SetLanguage, replaces the whole set from an XML file,
 * and SaveXml resets to the defaults and writes them out. Culture-aware comparers are kept here
 * for shared use, and GetTypesWith scans loaded assemblies for types carrying an attribute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Selmerel.Localization
{
    public static partial class Localizable
    {
        // Callers of this application can change this.
        private static string _localizedStringFile;

        // Cached to avoid constantly creating/garbage-collecting them
        public static StringComparer CaseSensitiveComparer = StringComparer.CurrentCulture;
        public static StringComparer CaseInSensitiveComparer = StringComparer.CurrentCultureIgnoreCase;
        public static StringComparison CaseSensitiveStringComparison = StringComparison.CurrentCulture;
        public static StringComparison CaseInSensitiveStringComparison = StringComparison.CurrentCultureIgnoreCase;

        /// <summary>
        /// Runs before the first use of any member. Images are created directly and the string
        /// sections are loaded from embedded resources, so the default locale works without a file.
        /// </summary>
        static Localizable()
        {
            Images = new LocImages();
            LocalizedStrings = new LocStrings(autoLoad: true);
        }

        /// <summary>
        /// Set by SetLanguage for "ar" and "ur"; other languages leave it unchanged.
        /// </summary>
        public static bool RTL { get; set; } = false;

        public static string LocalizedStringFile {
            get
            {
                return _localizedStringFile;
            }

            set
            {
                try
                {
                    // The path is recorded before the file is read, so it stays recorded even when
                    // reading fails. LocalizedStrings is replaced only after a complete
                    // deserialization.
                    _localizedStringFile = value;
                    var x = new XmlSerializer(typeof(LocStrings));
                    
                    using (var stream = File.OpenRead(value))
                    {
                        LocalizedStrings = (LocStrings)x.Deserialize(stream);
                    }
                }
                catch (Exception ex)
                {
                    // A missing file, malformed XML or any other failure is rethrown with the same
                    // message, and the original is kept as the inner exception.
                    throw new LocalizationException(ex.Message, ex);
                }
            }
        }
        
        public static bool IsDefaultLocale
        {
            get
            {
            
                // True only while the recorded path is null, empty or whitespace.
                return string.IsNullOrWhiteSpace(_localizedStringFile);
            }
        }

        /// <summary>
        /// The setter is internal, so outside this assembly the set changes only through
        /// LocalizedStringFile or SaveXml.
        /// </summary>
        public static LocStrings LocalizedStrings {get; internal set;}

        /// <summary>
        /// These accessors read through LocalizedStrings at call time, so they return sections of
        /// whichever instance is current. A reference cached earlier still points into the old
        /// instance.
        /// </summary>
        public static DockWin DockWin => LocalizedStrings.DockWin;
        public static Menu Menu => LocalizedStrings.Menu;
        public static DocDesc DocDesc => LocalizedStrings.DocDesc;
        public static Mru Mru => LocalizedStrings.Mru;
        public static Delimiters Delimiters => LocalizedStrings.Delimiters;
        public static DbBrowser DbBrowser => LocalizedStrings.DbBrowser;
        public static ProjectBrowser Project => LocalizedStrings.Project;

        public static FileTypeStr FileTypes => LocalizedStrings.FileTypes;

        public static LocFunctions Functions => LocalizedStrings.Functions;
        public static LocWizardPages WizardPages => LocalizedStrings.WizardPages;
        public static LocCommands Commands => LocalizedStrings.Commands;
        public static LocControls Controls => LocalizedStrings.Controls;
        public static Templates FlowTemplates => LocalizedStrings.FlowTemplates;
        public static TemplateCategories TemplateCategories => LocalizedStrings.TemplateCategories;
        public static LocCalendar Calendar => LocalizedStrings.Calendar;
        public static LocMessages Messages => LocalizedStrings.Messages;
        public static LocLiterals Strings => LocalizedStrings.Strings;
        public static string PickCollection => Strings.PickCollection;
        /// <summary>
        /// Assigned once in the static constructor and not replaced when the language or string
        /// file changes.
        /// </summary>
        public static LocImages Images { get; }
        public static LocEnumList Enums => LocalizedStrings.Enums;
        public static EntityEditor EntityEditor => LocalizedStrings.EntityEditor;

        public static void SetLanguage(string language)
        {
            // Load failures are swallowed, so the previous strings stay active and RTL is still
            // updated below.
            try
            {   
                // "en-US" keeps the embedded defaults. Another value such as "fr-FR" loads
                // ./Localization/fr-FR.xml, resolved against the current working directory.
                if (language!= "en-US")
                {
                    LocalizedStringFile = $"./Localization/{language}.xml";
                }
            }
            catch (Exception)
            { }
            
            // Only the exact codes "ar" and "ur" set right-to-left. "ar-SA" does not match and
            // keeps the current value, and this switch never sets RTL back to false.
            RTL = language switch
            {
                "ar" => true,
                "ur" => true,
                _ => RTL
            };
        }
        
        /// <summary>
        /// Writes the full string tree as XML, and FileMode.Create creates or truncates the target
        /// file.
        /// </summary>
        public static void SaveXml(String outputFilePath)
        {
            try
            {
                var x = new XmlSerializer(typeof(LocStrings));
                
                // Resetting to the embedded defaults discards any loaded language, so the output
                // reflects the default strings.
                LocalizedStrings = new LocStrings(autoLoad: true);
                using (FileStream fs = new FileStream(outputFilePath, FileMode.Create, FileAccess.Write))
                {
                    // Entitize writes newline characters in text as character references, so they
                    // survive being read back.
                    var writerSettings = new XmlWriterSettings { NewLineHandling = NewLineHandling.Entitize };
                    using (var writer = XmlWriter.Create(fs, writerSettings))
                    {
                        x.Serialize(writer, LocalizedStrings);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new LocalizationException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Lazily yields types that carry TAttribute from loaded assemblies whose full name
        /// contains "Selmerel". Assemblies not yet loaded are not searched. The inherit flag is
        /// passed to IsDefined so that attributes declared on base classes also count.
        /// </summary>
        public static IEnumerable<Type> GetTypesWith<TAttribute>(bool inherit) where TAttribute : Attribute
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if(assembly.FullName.Contains("Selmerel"))
                {
                    foreach (var type in assembly.GetTypes().Where(type => type.IsDefined(typeof(TAttribute), inherit)))
                    {
                        yield return type;
                    }
                }
            }
        }
    }
}
