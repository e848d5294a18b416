/*
 * Display names of template categories kept as constants so lookups and grouping share one
 * spelling.
 */
namespace Selmerel.Core
{
    public class TemplateCategoryNames
    {
        public const string DataProfiling = "Data Profiling";
        public const string DatabaseWriteStrategy = "Database Write Strategy";
        /// <summary>
        /// Identifier and text differ in places: Dbloaders holds "Data Loaders" and Functions holds
        /// "Function Transformations".
        /// </summary>
        public const string Dbloaders = "Data Loaders";
        public const string Destinations = "Destinations";
        public const string DynGp = "Microsoft Dynamics GP";
        public const string Edi = "EDI";
        public const string Events = "Events";
        public const string Functions = "Function Transformations";
        public const string Lookups = "Lookups";
        public const string Resources = "Resources";
        public const string Services = "Services";
        public const string Sources = "Sources";
        public const string Subflow = "Subflow";
        public const string TextProcessors = "Text Processors";
        public const string Transformations = "Transformations";
    }
}
