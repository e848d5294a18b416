/*
 * Builds field-level mappings between two metadata object trees, turning source elements into
 * DirectFieldMapper entries keyed by destination path. A Build entry point resets the target
 * mapping set. MapObject then maps the current object pair with the strategy chosen by MatchType:
 * sequential position, exact, case-insensitive or fuzzy name, synonym dictionary, or an AI
 * service. It then descends into child and referenced objects whose names match. Referenced
 * elements of the source are gathered first so that name matching can fall back to them. A
 * per-instance visited dictionary stops meta objects from being revisited, and SourceData supplies
 * sample rows to the AI strategy alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Each instance keeps its record of visited objects between Build calls, so mapping the same
    /// metadata again with recursion checking on needs a fresh instance.
    /// </summary>
    public class AutoMapper
    {
        /// <summary>
        /// Meta objects already handled by MapObject or MapObjectWithFlatDestination; an entry is
        /// added on the first visit and is never removed.
        /// </summary>
        private readonly Dictionary<IMetaObject, IMetaObject> visitedBefore = new Dictionary<IMetaObject, IMetaObject>();
        /// <summary>
        /// Elements of objects referenced from the current source, rebuilt at the start of each
        /// MapObject call and read by MapField as a fallback after the source's own elements.
        /// </summary>
        private List<ReferencedElements> _ReferencedElements = new List<ReferencedElements>();
        private readonly bool MapDescendents = true;
        /// <summary>
        /// Sample source rows sent with AI match requests, each value passed as its ToString text;
        /// only the AiMatch strategy reads it.
        /// </summary>
        public List<ADataRow> SourceData = new List<ADataRow>();

        public AutoMapper()
        {
            MatchType = AutoMapperMatchType.Sequential;
        }

        public AutoMapper(AutoMapperMatchType matchType)
        {
            MatchType = matchType;
        }

        public AutoMapperMatchType MatchType { get; set; }
        /// <summary>
        /// When false, neither visited set is consulted, so cyclic references among meta objects
        /// are followed without a stop.
        /// </summary>
        public bool CheckRecursion { get; set; } = true;

        /// <summary>
        /// Picks a TreeMapper when either layout is a tree and a OneToOneMapper otherwise, then
        /// fills the mapper's first mapping set starting from the two root meta objects.
        /// </summary>
        public async Task<RecordMapperBase> Build(ILayout source, ILayout destination)
        {
            RecordMapperBase dictLoader = null;
            // Check to see if source or destination is Tree Layout and create mappings accordingly
            if (source is ITreeLayout || destination is ITreeLayout)
            {
                dictLoader = new TreeMapper(source, destination, new RecordMappingSet());
            }
            else
            {
                dictLoader = new OneToOneMapper(source, destination, new RecordMappingSetList());
            }

            var recordMapper = await Build(dictLoader, new ObjectPath(source.Meta), new ObjectPath(destination.Meta), dictLoader.MappingSets[0]);
            return recordMapper;
        }


        /// <summary>
        /// Chooses the target set: if the mapper has no sets, one is created and used when none is
        /// given; otherwise a missing set falls back to the first one. It then clears stale mappers
        /// and maps source onto destination into that set. A single-node destination path is the
        /// root, so the whole set is cleared. For a deeper path only mappers aimed at that path and
        /// at its child and referenced descendants are removed, which leaves mappers for sibling
        /// objects in place.
        /// </summary>
        public async Task<RecordMapperBase> Build(RecordMapperBase recordMapper, ObjectPath source, ObjectPath destination, RecordMappingSet set)
        {
            // When a new set is created here it is used in place of a null set argument.
            if (recordMapper.MappingSets.Count == 0)
            {
                var mappingSet = new RecordMappingSet();
                recordMapper.MappingSets.Add(mappingSet);
                // A set passed in by the caller is still used here, though the new empty set stays
                // added to the mapper.
                set = set ?? mappingSet;
            }
            else if (set == null)
            {
                set = recordMapper.MappingSets[0];
            }

            //reset the map
            if (destination.Count == 1)
                set.FieldMappers.Clear();
            else
                RemoveMappersForDestination(set, destination, true);

            await MapObject(source, destination, set.FieldMappers);

            return recordMapper;
        }


        /// <summary>
        /// Maps into a fresh MapperList instead of a mapping set; the token reaches the AI requests
        /// made for the root and for child objects.
        /// </summary>
        public async Task<MapperList> Build(ObjectPath source, ObjectPath destination, CancellationTokenSource cancellationToken = null)
        {
            MapperList mappers = new MapperList();

            await MapObject(source, destination, mappers, cancellationToken);

            return mappers;
        }

        /// <summary>
        /// Synchronous variant that maps the source and, recursively, every object it references
        /// onto the one destination object, so fields from several source levels land in a single
        /// flat destination.
        /// </summary>
        public MapperList BuildWithFlatDestination(ObjectPath source, ObjectPath destination)
        {
            MapperList mappers = new MapperList();

            MapObjectWithFlatDestination(source, destination, mappers);

            return mappers;
        }

        /// <summary>
        /// Finds the mappers whose destination path equals the given path and removes them. When
        /// asked, it repeats this for every child and referenced object below the destination, so a
        /// whole subtree is cleared.
        /// </summary>
        void RemoveMappersForDestination(RecordMappingSet set, ObjectPath destination, bool removeDescendentMappers)
        {
            var mappers =
                set.FieldMappers.Where(mapper =>
                    mapper.DestinationPath != null &&
                    mapper.DestinationPath == destination).ToList();

            foreach (var mapper in mappers)
            {
                if (mapper.DestinationPath == destination || ObjectPath.IsAncestorOf(destination, mapper.DestinationPath))
                {
                    set.FieldMappers.Remove(mapper);
                }
            }

            if (!removeDescendentMappers)
                return;

            foreach (IMetaObject child in destination.Meta.Children)
            {
                RemoveMappersForDestination(set, new ObjectPath(destination, child), true);
            }

            foreach (IMetaObject referenced in destination.Meta.Referenced)
            {
                RemoveMappersForDestination(set, new ObjectPath(destination, referenced), true);
            }
        }

        /// <summary>
        /// The recursion check marks the source visited; AddReferencedElements keeps its own
        /// visited set, so it still collects the referenced elements and leaves the referenced
        /// objects to be mapped later.
        /// </summary>
        private async Task MapObject(ObjectPath source, ObjectPath destination, MapperList mappers, CancellationTokenSource cancellationToken = null)
        {
            // A meta object reached a second time, for example through a reference cycle, is
            // skipped entirely, descendants included.
            if (AddAndCheckRecursionSkipList(source))
            {
                return;
            }

            // Rebuilt on each call because the recursive descent below replaces it, so this
            // object's mappings must be built before descending.
            _ReferencedElements = new List<ReferencedElements>();
            AddReferencedElements(source, new HashSet<IMetaObject>());

            await BuidRecordMappingSet(mappers, source, destination, cancellationToken);

            // Children are mapped before referenced objects, and each pairs only with destination
            // objects whose names match under MatchType.
            if (MapDescendents)
                await AutoMapDescendents(source, destination, mappers, cancellationToken);
        }

        /// <summary>
        /// Referenced elements are not collected here, so MapField's fallback uses the list left by
        /// the last MapObject call, which is empty on a fresh instance. Only referenced objects are
        /// traversed, not children.
        /// </summary>
        private void MapObjectWithFlatDestination(ObjectPath source, ObjectPath destination, MapperList mappers)
        {
            if (AddAndCheckRecursionSkipList(source))
            {
                return;
            }

            // Blocks on the asynchronous builder; with the AiMatch strategy this waits on the
            // remote call.
            BuidRecordMappingSet(mappers, source, destination).Wait();

            if (!MapDescendents)
                return;

            foreach (IMetaObject metaReferenced in source.Meta.Referenced.Cast<IMetaObject>())
            {
                var refPath = new ObjectPath(source, metaReferenced);
                MapObjectWithFlatDestination(refPath, destination, mappers);
            }
        }

        private async Task AutoMapDescendents(ObjectPath source, ObjectPath destination, MapperList mappers, CancellationTokenSource cancellationToken = null)
        {
            int i = 0;
            while (i < source.Meta.Children.Count)
            {
                IMetaObject child = source.Meta.Children[i];
                await MapChild(new ObjectPath(source, child), destination, mappers, cancellationToken);
                i++;
            }

            i = 0;
            while (i < source.Meta.Referenced.Count)
            {
                IMetaObject referenced = source.Meta.Referenced[i];
                await MapReferenced(new ObjectPath(source, referenced), destination, mappers, cancellationToken);
                i++;
            }
        }

        private async Task MapReferenced(ObjectPath referenced, ObjectPath destination, MapperList mappers, CancellationTokenSource cancellationToken = null)
        {
            // One source reference can match several destination references, and each match is
            // mapped in turn. Under AiMatch every destination reference matches, because
            // DoNamesMatch accepts any pair for it.
            foreach (IMetaObject destReferenced in destination.Meta.Referenced.Cast<IMetaObject>().Where(destReferenced => DoNamesMatch(referenced.Meta.Name, destReferenced.Name, MatchType)))
            {
                await MapObject(referenced, new ObjectPath(destination, destReferenced), mappers);
            }
        }

        private async Task MapChild(ObjectPath child, ObjectPath destination, MapperList mappers, CancellationTokenSource cancellationToken = null)
        {
            // Under Sequential, child objects are paired by exact name, not by position.
            foreach (IMetaObject destChild in destination.Meta.Children.Cast<IMetaObject>().Where(destChild => DoNamesMatch(child.Meta.Name, destChild.Name, MatchType)))
            {
                await MapObject(child, new ObjectPath(destination, destChild), mappers, cancellationToken);
            }
        }

        /// <summary>
        /// ExactName, CaseInsensitiveMatch, FuzzyMatch and any other value not tested here go to
        /// the name-based builder; SynonymMatch, Sequential and AiMatch have their own builders.
        /// </summary>
        private async Task BuidRecordMappingSet(MapperList mappers, ObjectPath source, ObjectPath destination, CancellationTokenSource cancellationToken = null)
        {
            if (MatchType == AutoMapperMatchType.SynonymMatch)
            {
                BuildSynonymBasedMap(mappers, source, destination);
            }
            else if (MatchType == AutoMapperMatchType.Sequential)
            {
                BuildSequentialMap(mappers, source, destination);
            }
            else if (MatchType == AutoMapperMatchType.AiMatch)
            {
                await BuildAiBasedMap(mappers, source, destination, cancellationToken);
            }
            else
            {
                BuildNameBasedMap(mappers, source, destination);
            }
        }

        private void BuildSynonymBasedMap(MapperList mappers, ObjectPath source, ObjectPath destination)
        {
            MatchResponse response = GetSynonymBasedMaps(source, destination);
            MapResponse(mappers, source, destination, response);
        }

        /// <summary>
        /// Turns match pairs into direct mappers. A pair is kept only when the target name is
        /// non-empty, both names are elements of the current objects and the destination field has
        /// no mapper yet, so the first pair listed for a target wins.
        /// </summary>
        private void MapResponse(MapperList mappers, ObjectPath source, ObjectPath destination, MatchResponse response)
        {
            foreach (MatchResponseItem item in response.Items)
            {
                if (!string.IsNullOrEmpty(item.Target.Name) &&
                    destination.Meta.Elements.Contains(item.Target.Name) &&
                    source.Meta.Elements.Contains(item.Source.Name))
                {
                    var destinationPath = new ObjectPath(destination, item.Target.Name);
                    if (!mappers.Contains(destinationPath.ToString()))
                    {
                        FieldMapperBase mapper = new DirectFieldMapper(new ObjectPath(source, item.Source.Name), destinationPath);
                        mappers.Add(mapper);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs elements by index up to the shorter list. With 3 source and 5 destination
        /// elements, only positions 0 to 2 are considered. A pair whose types cannot convert leaves
        /// that destination field unmapped, and existing mappers are not consulted.
        /// </summary>
        private void BuildSequentialMap(MapperList mappers, ObjectPath source, ObjectPath destination)
        {
            for (int i = 0; i < destination.Meta.Elements.Count; i++)
            {
                if (i < source.Meta.Elements.Count)
                {
                    IMetaElement sourceElement = source.Meta.Elements[i];
                    IMetaElement destinationElement = destination.Meta.Elements[i];
                    if (ValueConverter.IsConversionAllowed(sourceElement.Type, destinationElement.Type))
                    {
                        mappers.Add(new DirectFieldMapper(new ObjectPath(source, sourceElement.Name), new ObjectPath(destination, destinationElement.Name)));
                    }
                }
            }
        }

        /// <summary>
        /// Visits destination fields in order and skips any already mapped, so earlier passes and
        /// earlier fields take precedence.
        /// </summary>
        private void BuildNameBasedMap(MapperList mappers, ObjectPath source, ObjectPath destination)
        {
            foreach (IMetaElement destinationField in destination.Meta.Elements)
            {
                var destinationPath = new ObjectPath(destination, destinationField.Name);
                if (!mappers.Contains(destinationPath.ToString()))
                {
                    FieldMapperBase mapper = BuildNameBasedFieldMap(source, destination, destinationField, mappers);
                    if (mapper != null)
                    {
                        mappers.Add(mapper);
                    }
                }
            }
        }

        /// <summary>
        /// Maps what it can by name first (under AiMatch only the exact-name pass runs), then asks
        /// the AI service only about fields still unmapped. Nothing is requested when no
        /// destination field remains. Any failure closes the progress form and is rethrown wrapped
        /// in AiAutoMapException.
        /// </summary>
        private async Task BuildAiBasedMap(MapperList mappers, ObjectPath source, ObjectPath destination, CancellationTokenSource cancellationToken = null)
        {
            try
            {
                BuildNameBasedMap(mappers, source, destination);
                // Both lists drop names that already appear as the last node of a mapped
                // destination path.
                IEnumerable<string> sourceFields = RemoveMappedFields(mappers, source);
                IEnumerable<string> destinationFields = RemoveMappedFields(mappers, destination);

                MatchResponse response = destinationFields.Any()
                    ? await GetAiBasedMaps(sourceFields, destinationFields, cancellationToken)
                    : new MatchResponse();

                MapResponse(mappers, source, destination, response);
            }
            catch (Exception ex)
            {
                ProgressFormClosingEventController.PublishCloseFormRequest();
                throw new AiAutoMapException(ex);
            }
        }

        /// <summary>
        /// Lists the object's element names, as rendered by ObjectPath.ToString(1), minus those
        /// already mapped.
        /// </summary>
        private IEnumerable<string> RemoveMappedFields(MapperList mappers, ObjectPath objectPath)
        {
            IEnumerable<string> fields = objectPath.Meta.Elements.Cast<IMetaElement>()
                .Select(item => new ObjectPath(objectPath.Meta, item.Name).ToString(1));
            fields = RemoveAlreadyMappedItems(mappers, fields);
            return fields;
        }

        private async Task<MatchResponse> GetAiBasedMaps(IEnumerable<string> sources, IEnumerable<string> targets, CancellationTokenSource cancellationToken = null)
        {
            IEnumerable<IEnumerable<string>> sourceData = GetSourceDataForAiRequest();
            var model = new MapsModel
            {
                Sources = sources,
                Targets = targets,
                SourceFieldsData = sourceData,
                CancellationTokenSource = cancellationToken
            };

            // Results come back as name pairs; MapResponse later keeps only names that exist as
            // elements of the current objects.
            var aiMappers = await JaldaLinContext.Client.Servers.CurrentAsync.BuildMapsUsingAI(model);

            MatchResponse matchResponse = new MatchResponse();
            // Each AI suggestion gets a strength of 90 and a String type, since only names are
            // returned.
            aiMappers.ForEach(mapper =>
            {
                matchResponse.AddItem(new MatchResponseItem
                {
                    Source = new MetaElement(mapper.Source, DataType.String),
                    Target = new MetaElement(mapper.Target, DataType.String),
                    MatchStrength = 90
                });
            });
            return matchResponse;
        }

        /// <summary>
        /// One list of string values per SourceData row, in the row's value order.
        /// </summary>
        private IEnumerable<IEnumerable<string>> GetSourceDataForAiRequest()
        {
            List<List<string>> rows = SourceData
                .Select(data => data.values.Select(item => item.value.ToString()).ToList())
                .ToList();
            return rows;
        }

        /// <summary>
        /// Removes duplicate names, then drops any that equal the last node name of an existing
        /// mapper's destination path. Example: names Id, Name, Name with a mapper ending in Id give
        /// just Name.
        /// </summary>
        private IEnumerable<string> RemoveAlreadyMappedItems(MapperList mappers, IEnumerable<string> mappedItems)
        {
            List<string> items = mappedItems.Distinct().ToList();
            HashSet<string> hashSet = new HashSet<string>(items);
            IEnumerable<string> existing = mappers
                .Where(item => hashSet.Contains(item.DestinationPath.LastNode.Name))
                .Select(item => item.DestinationPath.LastNode.Name);
            items.RemoveAll(item => existing.Contains(item));
            return items;
        }

        /// <summary>
        /// Asks the project's synonym dictionary for matches between all elements of the two
        /// objects at once; Tag keeps each original element on its wrapper.
        /// </summary>
        private static MatchResponse GetSynonymBasedMaps(ObjectPath source, ObjectPath destination)
        {
            SynonymDictionary dictionary = GetSynonymDictionary();
            MetaElement[] sources = source.Meta.Elements.Cast<IMetaElement>()
                .Select(item => new MetaElement(item.Name, item.DataType) { Tag = item })
                .ToArray();
            MetaElement[] targets = destination.Meta.Elements.Cast<IMetaElement>()
                .Select(item => new MetaElement(item.Name, item.DataType) { Tag = item })
                .ToArray();

            // DataTypeMustBeCompatible keeps only pairs whose data types can convert, unlike RunMatchFinder,
            // which ignores types.
            var finder = new MatchFinder(dictionary, MatchFinderDataTypeOption.DataTypeMustBeCompatible);
            var request = new MatchRequest
            {
                Sources = sources,
                Targets = targets
            };
            return finder.FindMatches(request);
        }

        /// <summary>
        /// Returns a mapper for the first source element that matches the destination field's name
        /// under type and is not already the source of a mapper. Failing that, it tries elements of
        /// referenced objects, which must also have the same data type. If neither finds a match,
        /// it returns null.
        /// </summary>
        private FieldMapperBase MapField(ObjectPath source, ObjectPath destination, IMetaElement destinationField, AutoMapperMatchType type, MapperList mappers)
        {
            foreach (IMetaElement sourceField in source.Meta.Elements)
            {
                var sourcePath = new ObjectPath(source, sourceField.Name);
                if (!mappers.GetForSourceFieldPath(sourcePath.ToString()).Any() &&
                    DoNamesMatch(sourceField.Name, destinationField.Name, type))
                {
                    return CreateMapper(source, destination, sourceField, destinationField);
                }
            }

            foreach (ReferencedElements referenced in _ReferencedElements)
            {
                if (DoNamesMatch(referenced.Element.Name, destinationField.Name, type) &&
                    destinationField.DataType == referenced.Element.DataType)
                {
                    return CreateMapper(referenced.SourcePath, destination, referenced.Element, destinationField);
                }
            }

            return null;
        }

        private FieldMapperBase CreateMapper(ObjectPath source, ObjectPath destination, IMetaElement sourceField, IMetaElement destinationField)
        {
            var sourcePath = new ObjectPath(source, sourceField.Name);
            var destinationPath = new ObjectPath(destination, destinationField.Name);
            return new DirectFieldMapper(sourcePath, destinationPath);
        }

        /// <summary>
        /// Tries looser passes, each only when the previous one found nothing. The exact-name pass
        /// always runs. The case-insensitive pass runs for CaseInsensitiveMatch and FuzzyMatch, and
        /// the fuzzy pass for FuzzyMatch alone.
        /// </summary>
        private FieldMapperBase BuildNameBasedFieldMap(ObjectPath source, ObjectPath destination, IMetaElement destinationField, MapperList mappers)
        {
            FieldMapperBase mapper = MapField(source, destination, destinationField, AutoMapperMatchType.ExactName, mappers);

            if (mapper == null &&
                (MatchType == AutoMapperMatchType.CaseInsensitiveMatch || MatchType == AutoMapperMatchType.FuzzyMatch))
            {
                mapper = MapField(source, destination, destinationField, AutoMapperMatchType.CaseInsensitiveMatch, mappers);
            }

            if (mapper == null && MatchType == AutoMapperMatchType.FuzzyMatch)
            {
                mapper = MapField(source, destination, destinationField, AutoMapperMatchType.FuzzyMatch, mappers);
            }

            return mapper;
        }

        /// <summary>
        /// Also used to pair child and referenced objects by name. CaseInsensitiveMatch also
        /// accepts names that become equal once underscores are removed.
        /// </summary>
        public static bool DoNamesMatch(string sourceName, string destinationName, AutoMapperMatchType type)
        {
            switch (type)
            {
                case AutoMapperMatchType.ExactName:
                    return IsExactMatch(sourceName, destinationName);
                case AutoMapperMatchType.Sequential:
                    return IsExactMatch(sourceName, destinationName);
                case AutoMapperMatchType.CaseInsensitiveMatch:
                    return IsCaseInsensitiveMatch(sourceName, destinationName) || IsSansUnderscoreMatch(sourceName, destinationName);
                case AutoMapperMatchType.FuzzyMatch:
                    return IsFuzzyMatch(sourceName, destinationName);
                case AutoMapperMatchType.SynonymMatch:
                    return IsSynonymMatch(sourceName, destinationName);
                // For AiMatch the service decides the pairs, so any two names are accepted here.
                case AutoMapperMatchType.AiMatch:
                    return true;
                // An unknown enum value raises a TransferException whose localized message
                // includes that value.
                default:
                    throw new TransferException(string.Format(Localizable.Messages.InvalidMatchTypeP0SpecifiedInAutoMapper.Text, type), null);
            }
        }

        private static bool IsExactMatch(string sourceName, string destinationName)
        {
            return sourceName == destinationName;
        }

        /// <summary>
        /// Null or empty names never match, not even each other; otherwise the comparison set in
        /// JaldaLinContext.Comparers decides.
        /// </summary>
        private static bool IsCaseInsensitiveMatch(string sourceName, string destinationName)
        {
            if (string.IsNullOrEmpty(sourceName) || string.IsNullOrEmpty(destinationName))
            {
                return false;
            }

            return string.Equals(sourceName, destinationName, JaldaLinContext.Comparers.CaseInsensitiveStringComparison);
        }

        /// <summary>
        /// Accepts whatever IsCaseInsensitiveMatch or IsSansUnderscoreMatch accepts.
        /// </summary>
        private static bool IsFuzzyMatch(string sourceName, string destinationName)
        {
            if (IsCaseInsensitiveMatch(sourceName, destinationName))
            {
                return true;
            }

            if (IsSansUnderscoreMatch(sourceName, destinationName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the synonym finder on a single pair with type checking off; any returned item
        /// counts as a match.
        /// </summary>
        private static bool IsSynonymMatch(string sourceName, string destinationName)
        {
            return RunMatchFinder(sourceName, destinationName).Items.Count > 0;
        }

        private static MatchResponse RunMatchFinder(string sourceName, string destinationName)
        {
            SynonymDictionary dictionary = GetSynonymDictionary();
            IMetaElement[] sources = { new MetaElement(sourceName, DataType.String) };
            IMetaElement[] targets = { new MetaElement(destinationName, DataType.String) };
            var finder = new MatchFinder(dictionary, MatchFinderDataTypeOption.NoCheck);
            var request = new MatchRequest
            {
                Sources = sources,
                Targets = targets
            };
            MatchResponse response = finder.FindMatches(request);
            return response;
        }

        /// <summary>
        /// Reads the synonym dictionary from the current project's archive. With no open project,
        /// or no dictionary in it, a TransferException is thrown, so synonym matching needs an open
        /// project.
        /// </summary>
        private static SynonymDictionary GetSynonymDictionary()
        {
            string projectPath = JaldaLinContext.Client.ProjectController?.CurrentProjectPath;
            SynonymDictionary dictionary = projectPath != null
                ? ((IProjectContext)JaldaLinContext.Client.ProjectController.GetArchive())?.SynonymDictionary
                : null;

            if (dictionary == null)
            {
                throw new TransferException(Localizable.Messages.ASynonymDictionaryIsRequiredForSynonymBasedAutoMap.Text, null);
            }

            return dictionary;
        }

        /// <summary>
        /// Strips every underscore from both names before comparing: First_Name and FirstName both
        /// become FirstName and match.
        /// </summary>
        private static bool IsSansUnderscoreMatch(string sourceName, string destinationName)
        {
            string source = sourceName.RemoveChars(new[] { '_' });
            string destination = destinationName.RemoveChars(new[] { '_' });
            return IsCaseInsensitiveMatch(source, destination);
        }

        /// <summary>
        /// Collects, depth first, every element of the objects reachable through references from
        /// source, each paired with its reference path. The visited set stops any object from being
        /// expanded twice within one call.
        /// </summary>
        private void AddReferencedElements(ObjectPath source, HashSet<IMetaObject> visited)
        {
            if (CheckRecursion && !visited.Add(source.Meta))
            {
                return;
            }

            // The count is taken once, but the index is rechecked against the live count so the
            // loop ends early if the collection shrinks.
            for (int count = source.Meta.Referenced.Count, i = 0; i < count; i++)
            {
                // A CPException while reading a reference is swallowed. Elements already added
                // from that object stay, and the loop moves on to the next reference.
                try
                {
                    if (i >= source.Meta.Referenced.Count)
                    {
                        break;
                    }

                    IMetaObject referenced = source.Meta.Referenced[i];
                    var refPath = new ObjectPath(source, referenced);
                    referenced.Elements.Cast<IMetaElement>().ForEach(element =>
                    {
                        _ReferencedElements.Add(new ReferencedElements(refPath, element));
                    });

                    if (referenced.Referenced.Count > 0)
                    {
                        AddReferencedElements(refPath, visited);
                    }
                }
                catch (CPException)
                {
                }
            }
        }

        /// <summary>
        /// Returns true for a repeat visit and records a first visit as a side effect; nothing is
        /// recorded while CheckRecursion is off.
        /// </summary>
        private bool AddAndCheckRecursionSkipList(ObjectPath source)
        {
            return CheckRecursion && WasVisitedBefore(source);
        }

        private bool WasVisitedBefore(ObjectPath source)
        {
            if (visitedBefore.ContainsKey(source.Meta))
            {
                return true;
            }

            visitedBefore.Add(source.Meta, source.Meta);
            return false;
        }
    }

    /// <summary>
    /// Pairs an element of a referenced object with the path to that object, so a mapper can be
    /// built from the right source path.
    /// </summary>
    public class ReferencedElements
    {
        public IMetaElement Element;
        public ObjectPath SourcePath;

        public ReferencedElements(ObjectPath sourcePath, IMetaElement element)
        {
            SourcePath = sourcePath;
            Element = element;
        }
    }
}
