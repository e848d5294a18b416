/*
 * Provides helpers shared by the transfer controls. FileComboItem pairs a display name with a
 * shared resource path for combo boxes, and the lookups find the item whose path matches a given
 * string. Shared database or API connections are wrapped as such items, each named by its file
 * name without extension. The class also fixes the set of SCD field types the controls support,
 * both as an array and as one combined flag value.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class FileComboItem
    {
        public string Name { get; set; }
        public SharedResourceFilePath Value { get; set; }
        public FileComboItem(string name, SharedResourceFilePath value)
        {
            Name = name;
            Value = value;
        }

        public FileComboItem()
        {

        }
    }

    public static class ControlsHelper
    {
        /// <summary>
        /// The four supported SCD field types, whose order sets the order of the lists and names
        /// produced below.
        /// </summary>
        public static ScdFieldType[] SupportedTypes = new ScdFieldType[] { ScdFieldType.ExpireNonCurrentRow, ScdFieldType.StartDate, ScdFieldType.EndDate, ScdFieldType.IsCurrentFlag };
        /// <summary>
        /// Bitwise-ORs the array into one mask, which relies on SupportedTypes being declared
        /// above, since static initializers run in text order.
        /// </summary>
        public static ScdFieldType SupportedScdTypes = SupportedTypes.Aggregate((result, item) => result | item);
        public static FileComboItem GetComboItemByValue(string value, ComboControl combo)
        {
            foreach (var item in combo.Items)
            {
                // Matches on the exact full path or on the relative path after forward slashes
                // become backslashes, so "a/b.x" finds RelativePath "a\b.x"; the first match wins,
                // and null is returned when nothing matches.
                if (((FileComboItem)item).Value.Path == value || ((FileComboItem)item).Value.RelativePath == value?.Replace('/', '\\'))
                    return ((FileComboItem)item);
            }

            return null;
        }
        /// <summary>
        /// Same lookup as above, for a TableComboControl.
        /// </summary>
        public static FileComboItem GetComboItemByValue(string value, TableComboControl combo)
        {
            foreach (var item in combo.Items)
            {
                if (((FileComboItem)item).Value.Path == value || ((FileComboItem)item).Value.RelativePath == value?.Replace('/', '\\'))
                    return ((FileComboItem)item);
            }

            return null;
        }

        public static List<FileComboItem> GetAllSharedDbConnections()
        {
            // The async call runs on the thread pool and the caller blocks on its result, so this
            // method returns synchronously without resuming on the calling thread's
            // synchronization context.
            var connections = Task.Run(() => JaldaLinContext.ProjectController.GetAllSharedDbConnectionsAsync()).GetAwaiter().GetResult();
            return GetAllSharedConnections(connections);
        }

        public static List<FileComboItem> GetAllSharedApiConnections()
        {
            var connections = JaldaLinContext.ProjectController.GetAllSharedApiConnections();
            return GetAllSharedConnections(connections);
        }

        public static List<FileComboItem> GetAllSharedConnections(List<SharedResourceFilePath> files)
        {
            var items = new List<FileComboItem>();

            foreach (var file in files)
            {
                // A path ending in Orders.conn is shown as Orders, and the item keeps the full
                // SharedResourceFilePath as its value.
                items.Add(new FileComboItem(FilePath.GetFileNameWithoutExtension(file.Path), file));
            }

            return items;
        }
        public static List<object> GetSupportedScdFieldTypes()
        {
            // Boxes each supported type into an object list, in array order.
            return SupportedTypes.Cast<object>().ToList();
        }

        public static string[] GetSupportedScdTypeNames(this ScdFieldType dataType)
        {
            // Returns each supported type's description from EnumProcessor, in array order.
            return SupportedTypes.Select(item => EnumProcessor.GetDescription<ScdFieldType>(item)).ToArray();
        }
    }
}
