/*
 * Builds a tree mapper from source and destination layouts plus source-to-target pairs, turning
 * each pair into a field mapper inside one mapping set. A source string shaped like a dotted
 * identifier path is validated against the source layout and mapped directly; any other source is
 * treated as an expression. Target paths are always validated against the destination layout, and
 * each field mapper is verified before it is added.
 */
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Mapper = Selmerel.Core.CommonAIModels.Mapper;

namespace Selmerel.Transfer
{
    public partial class TreeMapper : OneToOneMapper
    {
        public TreeMapper()
        {
        }

        public TreeMapper(
            BaseLayout source,
            BaseLayout destination,
            IEnumerable<Mapper> mappers)
            : base(source, destination)
        {
            // Null sources or targets become empty strings; an empty source fails IsSourcePath and
            // so becomes an expression mapper.
            var mapperList = mappers.Select(item => new Mapper(item.Source ?? "", item.Target ?? "")).ToList();

            var context = new MapperVerificationContext(source, destination);
            // Any existing mapping sets are discarded, leaving only the set built here.
            MappingSets.Clear();

            var mappingSet = new RecordMappingSet();
            mapperList.ForEach(mapper =>
            {
                var sourcepath = new ObjectPath(mapper.Source);
                var isSourcePath = IsSourcePath(mapper.Source);

                if (isSourcePath)
                {
                    sourcepath.Validate(source, "Source", true);
                }

                var targetpath = new ObjectPath(mapper.Target);

                targetpath.Validate(destination, destination.Name, true);

                var fieldMapper = !isSourcePath ?
                    (FieldMapperBase) new ExpressionMapper(targetpath, mapper.Source) {DestinationFieldPath = targetpath.ToString() }
                    : new DirectFieldMapper(sourcepath, targetpath);

                fieldMapper.Verify(context, -1, -1);

                mappingSet.FieldMappers.Add(fieldMapper);
            });

            MappingSets.Add(mappingSet);
        }

        public TreeMapper(ILayout source, ILayout destination, RecordMappingSet mappingSet)
            : base(source, destination, mappingSet)
        {
            MappingSets.Add(mappingSet);
        }

        /// <summary>
        /// Accepts identifier segments joined by single dots, e.g. Order.Lines.Qty, but not Qty * 2
        /// or Order..Id.
        /// </summary>
        [GeneratedRegex(@"^([a-zA-Z_$][a-zA-Z0-9_$]*)(\.[a-zA-Z_$][a-zA-Z0-9_$]*)*$", RegexOptions.Compiled)]
        private static partial Regex MyRegex();
        private static readonly Regex PathRegex = MyRegex();

        internal static bool IsSourcePath(string path)
        {
            return !string.IsNullOrWhiteSpace(path) && PathRegex.IsMatch(path);
        }
    }
}
