/*
 * Defines named groups of FileType values, each with a display description, and shared static
 * instances of them. It also adds extension methods that build file-dialog filter strings,
 * wildcard lists and extensions from FileType values and test group membership. The membership
 * helpers such as IsFlowDocument read the FileTypeList of these static groups, so editing a
 * group's parameter list changes what those helpers return. Single-type filter strings come from a
 * localized field on FileTypeStr named after the enum value, with a generated fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core.Files;
using Selmerel.Localization;

namespace Selmerel.Core
{
	public static class FileTypeGroups
	{
        /// <summary>
        /// Membership comes from the params list, not the description text. Rmd is listed here and
        /// also in DataModels, so both IsFlowDocument and IsDataModel return true for it.
        /// </summary>
        public static readonly FileTypeGroup FlowDocuments = new FileTypeGroup("FlowDocument types .df, .wf,.wfs, .sact, .sf, .car", FileType.Df, FileType.Wf, FileType.Wfs, FileType.Sact, FileType.Sf, FileType.Car, FileType.Edi, FileType.Sact, FileType.Rmd);
        public static readonly FileTypeGroup ExcelFiles = new FileTypeGroup("Excel Files (*.xls, *.xlsx, *.xlsm, *.xlsb)", FileType.Xls, FileType.Xlsx, FileType.Xlsm, FileType.Xlsb);
        public static readonly FileTypeGroup DelimitedFiles = new FileTypeGroup("Delimited Files .csv, .txt", FileType.Csv, FileType.Txt);
        public static readonly FileTypeGroup DataModels = new FileTypeGroup("Data Models .mdl, .model, .dmv, .dms, .rmd", FileType.Mdl, FileType.Model, FileType.Vmdl, FileType.Dms, FileType.Rmd);
        /// <summary>
        /// Csv and Txt also belong to DelimitedFiles, so a type can be in several groups at once.
        /// </summary>
        public static readonly FileTypeGroup TextFiles = new FileTypeGroup("Text Files (*.csv, *.txt, *.doc, *.docx)", FileType.Csv, FileType.Txt, FileType.Sql, FileType.Xhtml, FileType.Html, FileType.Doc, FileType.Docx);
        public static readonly FileTypeGroup XmlFiles = new FileTypeGroup("Xml files (*.xml, *.xsd, *.json)", FileType.Xml, FileType.Xsd, FileType.Json);
        public static readonly FileTypeGroup ProjectFiles = new FileTypeGroup("Project files (.cprj)", FileType.Cprj);
        /// <summary>
        /// FileType.All in this group is filtered out by GetWildCardStrings, so this group yields
        /// an empty wildcard list.
        /// </summary>
        public static readonly FileTypeGroup AllFiles = new FileTypeGroup("All (*.*)", FileType.All);
        public static readonly FileTypeGroup RecordLevelLogFile = new FileTypeGroup("Transfer Profile Files (*.prof)", FileType.Prof);
        public static readonly FileTypeGroup OracleConfigFile = new FileTypeGroup("Oracle Configuration File (*.ora)", FileType.Ora);
        public static readonly FileTypeGroup CatalogFile = new FileTypeGroup("Resource Catalog File (*.catalog)", FileType.Catalog);

        /// <summary>
        /// Each call returns the same shared static instance for a given group. A FileTypeGroupType
        /// value that is not listed throws ArgumentOutOfRangeException, and ContainsFileType
        /// inherits that behaviour.
        /// </summary>
        public static FileTypeGroup GetGroup(FileTypeGroupType groupType)
		{
			return groupType switch
			{
				FileTypeGroupType.FlowDocuments => FlowDocuments,
				FileTypeGroupType.ExcelFiles => ExcelFiles,
				FileTypeGroupType.DelimitedFiles => DelimitedFiles,
				FileTypeGroupType.DataModels => DataModels,
				FileTypeGroupType.TextFiles => TextFiles,
				FileTypeGroupType.XmlFiles => XmlFiles,
				FileTypeGroupType.ProjectFiles => ProjectFiles,
				FileTypeGroupType.OracleConfigurationFiles => OracleConfigFile,
				FileTypeGroupType.All => AllFiles,
				FileTypeGroupType.RecordLevelLogFile => RecordLevelLogFile,
				FileTypeGroupType.CatalogFile => CatalogFile,
				_ => throw new ArgumentOutOfRangeException(nameof(groupType), groupType, null)
			};
		}
	}

	/// <summary>
	/// Holds a read-only description and type list; the array is kept as it was passed in.
	/// </summary>
	public class FileTypeGroup
	{
		public FileTypeGroup(string description, params FileType[] fileTypeList)
		{
			Description = description;
			FileTypeList = fileTypeList;
		}

		public string Description { get; }

		public FileType[] FileTypeList { get; }
	}

    public static class FileTypesExtensionMethods
    {
        /// <summary>
        /// Uses reflection to find a field on FileTypeStr with exactly the enum name and reads it
        /// from Localizable.FileTypes. Without such a field, the enum name is used unchanged, so
        /// Csv gives "Csv Files (*.Csv)|*.Csv".
        /// </summary>
        public static string GetFilterString(this FileType fileType)
        {
            var name = fileType.ToString();

            var info = typeof(FileTypeStr).GetField(name);

            if (info != null)
            {
                var filterString = (string)info.GetValue(Localizable.FileTypes);
                return filterString;
            }
            else
            {
                return $"{name} Files (*.{name})|*.{name}";
            }
        }

        /// <summary>
        /// The result shape depends on the count. An empty array gives "*.*". One type gives the
        /// full "description|pattern" string from the overload above. Several types give only the
        /// joined patterns, for example "*.csv;*.txt".
        /// </summary>
        public static string GetFilterString(this FileType[] fileTypes)
		{
			return fileTypes.Length switch
			{
				0 => "*.*",
				1 => GetFilterString(fileTypes.First()),
				_ => GetWildCardString(fileTypes)
			};
		}

        public static string GetFilterWithDescription(this FileType[] fileTypes, string description)
        {
            var filterString = fileTypes.GetFilterString();
            // Example: [Csv, Txt] with "Delimited" gives "Delimited (*.csv;*.txt)|*.csv;*.txt".
            // With a null or empty description the pattern list is used on both sides of the "|".
            return string.IsNullOrEmpty(description) ? filterString + "|" + filterString : $"{description} ({filterString})|{filterString}";
        }

        public static bool ContainsFileType(this FileTypeGroupType fileTypeGroup, FileType fileType)
        {
            var result = FileTypeGroups.GetGroup(fileTypeGroup).FileTypeList.Contains(fileType);
            return result;
        }

        public static bool ContainsFlag(this FileType[] fileTypes, FileType fileType)
        {
            return fileTypes.Contains(fileType);
        }

        /// <summary>
        /// Only five groups have a default type; every other group value returns FileType.None.
        /// </summary>
        public static FileType GetDefaultFileType(this FileTypeGroupType fileTypeGroup)
        {
            return fileTypeGroup switch
            {
                FileTypeGroupType.DataModels => FileType.Mdl,
                FileTypeGroupType.ExcelFiles => FileType.Xls,
                FileTypeGroupType.FlowDocuments => FileType.Df,
                FileTypeGroupType.TextFiles => FileType.Csv,
                FileTypeGroupType.XmlFiles => FileType.Xml,
                _ => FileType.None
            };
        }

        /// <summary>
        /// Counts the array entries, so duplicates are counted too.
        /// </summary>
        public static int GetFlagsCount(this FileType[] fileTypes)
        {
            return fileTypes.Length;
        }

        public static IEnumerable<string> GetWildCardStrings(this FileType[] fileTypes)
        {
            // Duplicates and the All and None values are removed, and the enum name is lowercased.
            // Example: [Xlsx, Xlsx, All] gives just "*.xlsx".
            return fileTypes.Distinct().Where(item => item != FileType.All && item != FileType.None).Select(fileType => "*." + fileType.ToString().ToLower());
        }

        public static string GetWildCardString(this FileType[] fileTypes)
        {
            // The patterns are joined by ToDelimitedString with ";" as the delimiter passed.
            return GetWildCardStrings(fileTypes).ToDelimitedString(";");
        }

        public static bool IsFlowDocument(this FileType fileType)
        {
            return FileTypeGroups.FlowDocuments.FileTypeList.Contains(fileType);
        }

        public static bool IsExcelFile(this FileType fileType)
        {
            return FileTypeGroups.ExcelFiles.FileTypeList.Contains(fileType);
        }

        public static bool IsDelimitedFile(this FileType fileType)
		{
			return FileTypeGroups.DelimitedFiles.FileTypeList.Contains(fileType);
		}

		public static bool IsProfFile(this FileType fileType)
		{
			return FileTypeGroups.RecordLevelLogFile.FileTypeList.Contains(fileType);
		}

        public static bool IsCatalogFile(this FileType fileType)
        {
            return FileTypeGroups.CatalogFile.FileTypeList.Contains(fileType);
        }

        public static bool IsDataModel(this FileType fileType)
		{
			return FileTypeGroups.DataModels.FileTypeList.Contains(fileType);
		}

		public static string GetExtention(this FileType fileType)
		{
			// Keeps the enum's own casing, so Xlsx gives ".Xlsx". Enum.GetName returns null for an
			// undefined value, which makes the result just ".".
			return "." + Enum.GetName(typeof(FileType), fileType);
		}

		public static string GetExtentionWithoutDot(this FileType fileType)
		{
			return Enum.GetName(typeof(FileType), fileType);
		}

		/// <summary>
		/// Covers every enum name, including None and All, so ".None" and ".All" appear in the
		/// sequence.
		/// </summary>
		public static IEnumerable<string> GetExtensionsWithDots()
		{
			return Enum.GetNames(typeof(FileType)).Select(value => "." + value);
		}

		/// <summary>
		/// The pattern is treated as a raw regular expression and matched case-sensitively.
		/// </summary>
		public static bool MatchesFilter(string str, string pattern)
		{
			return Regex.IsMatch(str, pattern, RegexOptions.Compiled);
		}

		public static bool MatchesWildcard(string str, string pattern)
		{
			var regex_pattern = WildcardToRegex(pattern);
			return Regex.IsMatch(str, regex_pattern, RegexOptions.Compiled);
		}

		public static string WildcardToRegex(string pattern)
		{
			// Unlike the version in FilePathExtensionMethods, no "(?i)" is added, so this wildcard
			// match is case-sensitive.
			return "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
		}
        public static bool IsSharedSource(this FileType fileType)
        {
            // Only Dp, Rmd and Sact return true.
            switch (fileType)
            {
                case FileType.Dp:
                case FileType.Rmd:
                case FileType.Sact:
                    return true;
            }
            return false;
        }
    }
}
