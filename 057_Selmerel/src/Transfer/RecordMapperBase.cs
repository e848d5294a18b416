using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Base class for record mappers that transform data between a source layout and a destination layout.
    /// </summary>
    /// <remarks>
    /// A mapper holds one or more mapping sets of field mappers and a list of user-defined anchors.
    /// Derived types implement one-to-one, one-to-many, many-to-one, tree and aggregate mapping.
    /// </remarks>
    [XmlInclude(typeof(OneToManyMapper))]
    [XmlInclude(typeof(OneToOneMapper))]
    [XmlInclude(typeof(ManyToOneMapper))]
    [XmlInclude(typeof(TreeMapper))]
    [XmlInclude(typeof(AggregateMapper))]
    public abstract class RecordMapperBase : Processor, IRecordMapper, ITreeMapper
    {
        /// <summary>
        /// Cached copy of the array the getter builds; the getter replaces it with a fresh array on
        /// every read, so any value stored through the setter is discarded on the next read.
        /// </summary>
        private BitArray _DestinationFieldsMapped;
        private ILayout _DestinationLayout;

        /// <summary>
        /// Created in both constructors, so MappingSets is never null; internal so that code in the
        /// same assembly can reach the list directly.
        /// </summary>
        internal RecordMappingSetList _MappingSetList;
        /// <summary>
        /// Defaults to zero, so the first mapping set is selected until the index is set.
        /// </summary>
        private int _SelectedMappingSetIndex;
        private ILayout _SourceLayout;

        /// <summary>
        /// Processes data mapping with the specified mapping context and arguments.
        /// </summary>
        /// <param name="args">MappingProcessArgs containing source data,
        /// mapping context, and destination record collection.</param>
        /// <remarks>
        /// This is the core processing method that performs the actual data transformation according to
        /// the defined mapping rules. Implementations provide specific transformation logic.
        /// </remarks>
        public abstract void Process(MappingProcessArgs args);

        /// <summary>
        /// Gets the automatically created anchors.
        /// </summary>
        [XmlIgnore]
        public MapperList AutoAnchors { get; } = new MapperList();

        /// <summary>
        /// Gets the user-defined anchors.
        /// </summary>
        [XmlArrayItem(typeof(Anchor))]
        public MapperList UserDefinedAnchors { get; } = new MapperList();

        /// <summary>
        /// Initializes a new instance of RecordMapperBase with default settings.
        /// </summary>
        /// <remarks>
        /// The default constructor initializes the mapping set list but does not assign layouts.
        /// </remarks>
        public RecordMapperBase()
        {
            // The list is given this mapper as its owner, so sets added to it pick up the mapper
            // and its current layouts.
            _MappingSetList = new RecordMappingSetList(this);
        }

        /// <summary>
        /// Initializes a new instance of RecordMapperBase with specified source and destination layouts.
        /// </summary>
        /// <param name="sourceLayout">
        /// The layout defining the input data structure for the mapping operation.
        /// </param>
        /// <param name="destinationLayout">
        /// The layout defining the output data structure for the mapping operation.
        /// </param>
        public RecordMapperBase(ILayout sourceLayout, ILayout destinationLayout)
        {
            _MappingSetList = new RecordMappingSetList(this);
            // Assigned after the list exists, because the setters walk MappingSets; at this point
            // the list is still empty, so they only store the values.
            SourceLayout = sourceLayout;
            DestinationLayout = destinationLayout;
        }

        /// <summary>
        /// Gets or sets the source layout defining the input data structure.
        /// </summary>
        /// <remarks>
        /// Setting a non-null source layout propagates it to all mapping sets.
        /// </remarks>
        [XmlIgnore]
        public ILayout SourceLayout
        {
            get => _SourceLayout;
            set
            {
                // The field is stored even when the value is null, but a null is never pushed
                // down, so the sets keep their previous source layout.
                _SourceLayout = value;

                if (value != null)
                {
                    foreach (RecordMappingSet ms in MappingSets)
                    {
                        ms.SourceLayout = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the mapping involves tree layout transformations.
        /// </summary>
        /// <value>
        /// True if either source or destination layouts are hierarchical tree structures;
        /// otherwise, false.
        /// </value>
        public bool IsTreeMap => SourceLayout.IsTreeLayout || DestinationLayout.IsTreeLayout;

        /// <summary>
        /// Gets or sets the destination layout defining the output data structure.
        /// </summary>
        /// <remarks>
        /// Setting a non-null destination layout propagates it to all mapping sets.
        /// </remarks>
        [XmlIgnore]
        public ILayout DestinationLayout
        {
            get => _DestinationLayout;
            set
            {
                // A null is not pushed down, so the sets keep their previous destination layout
                // while the mapper's own layout becomes null.
                if (value != null)
                {
                    foreach (RecordMappingSet ms in MappingSets)
                    {
                        ms.DestinationLayout = value;
                    }
                }
                _DestinationLayout = value;
            }
        }

        /// <summary>
        /// Gets the source object path extracted from the source layout.
        /// </summary>
        /// <value>
        /// An ObjectPath representing the root source data object, or null if source layout is not defined.
        /// </value>
        [XmlIgnore]
        public virtual ObjectPath SourcePath
        {
            get
            {
                // Returns a new ObjectPath on every read, so ValidateAndAddPath builds several of
                // them for each path it checks.
                return _SourceLayout?.Meta != null ? new ObjectPath(_SourceLayout.Meta) : null;
            }
        }

        /// <summary>
        /// Gets the destination object path extracted from the destination layout.
        /// </summary>
        /// <value>
        /// An ObjectPath representing the root destination data object, or null if destination layout is not defined.
        /// </value>
        [XmlIgnore]
        public virtual ObjectPath DestinationPath
        {
            get
            {
                // Null when either the layout or its Meta is missing; GetPaths, CreateInterpreter
                // and DestinationFieldsMapped depend on this null check.
                return DestinationLayout != null && DestinationLayout.Meta != null ? new ObjectPath(_DestinationLayout.Meta) : null;
            }
        }

        /// <summary>
        /// Gets an enumerable collection of all anchor points defined in the mapping configuration.
        /// </summary>
        /// <value>
        /// An IEnumerable of Anchor instances, user-defined anchors first, then automatic anchors.
        /// </value>
        [XmlIgnore] public IEnumerable<Anchor> Anchors
        {
            get
            {
                // User-defined anchors are yielded before the automatic ones, so any code that
                // takes the first match finds a user-defined anchor first.
                foreach (Anchor item in UserDefinedAnchors)
                {
                    yield return item;
                }
                foreach (Anchor item in AutoAnchors)
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the mapper has no configured field mappings.
        /// </summary>
        /// <remarks>
        /// Virtual property allows derived classes to provide custom logic for emptiness determination.
        /// </remarks>
        public virtual bool IsEmpty => true;

        /// <summary>
        /// Gets or sets the index of the currently selected mapping set.
        /// </summary>
        /// <value>
        /// The zero-based index of the selected mapping set.
        /// </value>
        /// <exception cref="IndexOutOfRangeException">
        /// Thrown when attempting to set an index outside valid bounds of the mapping sets collection.
        /// </exception>
        [XmlIgnore]
        public int SelectedMappingSetIndex
        {
            get => _SelectedMappingSetIndex;
            set
            {
                // Setting the current index again returns early, so the change event fires only on
                // a real change.
                if (_SelectedMappingSetIndex == value)
                {
                    return;
                }

                // When the list is empty, any non-negative index is accepted, so the stored index
                // can point beyond the sets that are added later.
                if (value < 0 || MappingSets.Count > 0  && value >= MappingSets.Count)
                {
                    throw new IndexOutOfRangeException();
                }

                _SelectedMappingSetIndex = value;
                // Raised after the field is updated, so handlers read the new index.
                SelectedMappingSetIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the selected mapping set.
        /// </summary>
        /// <value>
        /// The selected RecordMappingSet instance, or null if no selection is made.
        /// </value>
        /// <remarks>
        /// Setting this property updates the SelectedMappingSetIndex when the instance is in the collection.
        /// </remarks>
        [XmlIgnore]
        public RecordMappingSet SelectedMappingSet
        {
            // Guards against an index left out of range by the empty-list rule in the index
            // setter, or by sets being removed, and returns null instead of throwing.
            get => MappingSets.Count == 0 || (_SelectedMappingSetIndex >= MappingSets.Count)
                ? null
                : MappingSets[_SelectedMappingSetIndex];
            set
            {
                // A null value, or a set that is not in the list, leaves the current selection
                // unchanged rather than clearing it.
                if (value == null)
                {
                    return;
                }

                var index = MappingSets.IndexOf(value);
                if (index >= 0)
                {
                    SelectedMappingSetIndex = index;
                }
            }
        }

        /// <summary>
        /// Retrieves all source object paths referenced in the mapping configuration.
        /// </summary>
        /// <returns>
        /// An array of valid source ObjectPath instances used by the field mappers and user-defined anchors.
        /// </returns>
        public virtual ObjectPath[] GetSourcePaths()
        {
            return GetPaths(true);
        }

        private ObjectPath[] GetPaths(bool source)
        {
            // A single interpreter, declared with the Source, Destination and record info names,
            // is shared by every mapper asked for its paths.
            var interpreter = CreateInterpreter();

            var paths = new List<ObjectPath>();

            foreach (RecordMappingSet ms in MappingSets)
            {
                AddPaths(interpreter, paths, ms.FieldMappers, source);
            }

            // Anchor paths are added after the paths from every mapping set; duplicates are not
            // removed.
            AddPaths(interpreter, paths, UserDefinedAnchors, source);

            return paths.ToArray();
        }

        private void AddPaths(NetInterpreter interpreter, List<ObjectPath> paths, MapperList mappers, bool source)
        {
            foreach (FieldMapperBase fieldMapper in mappers)
            {
                ObjectPath[] mapperPath = null;
                if (source)
                {
                    // Each mapper receives its own MapContext for this mapper.
                    mapperPath = fieldMapper.GetSourcePaths(new MapContext(this), interpreter);
                }
                else
                {
                    mapperPath = fieldMapper.GetDestinationPaths(new MapContext(this), interpreter);
                }

                ValidateAndAddPath(paths, mapperPath, source);
            }
        }

        private void ValidateAndAddPath(List<ObjectPath> paths, ObjectPath[] mapperPath, bool source)
        {
            foreach (ObjectPath p in mapperPath)
            {
                // A path whose first node refers to the root meta gets that node renamed to the
                // root's name, so IsValid can match it by name.
                if (source && p.Nodes.Count > 0 && p.Nodes[0].Meta == SourcePath.Meta)
                {
                    p.Nodes.SetName(0, SourcePath.Meta.Name);
                }
                else if (!source && p.Nodes.Count > 0 && p.Nodes[0].Meta == DestinationPath.Meta)
                {
                    p.Nodes.SetName(0, DestinationPath.Meta.Name);
                }

                // Paths that are not valid against the root meta are dropped without any error.
                if (source && p.IsValid(SourcePath.Meta))
                {
                    paths.Add(p);
                }
                else if (!source && p.IsValid(DestinationPath.Meta))
                {
                    paths.Add(p);
                }
            }
        }

        /// <summary>
        /// Initializes the field mapping process before data transformation begins.
        /// </summary>
        /// <remarks>
        /// Initializes every mapping set with a shared interpreter.
        /// </remarks>
        protected override void OnInitialize()
        {
            // All mapping sets share one interpreter, so the declarations are made only once.
            var mapperInterpreter = CreateInterpreter();
            foreach (RecordMappingSet ms in MappingSets)
            {
                ms.Initialize(mapperInterpreter);
            }
        }

        /// <summary>
        /// Performs cleanup operations when the processor is closed.
        /// </summary>
        /// <remarks>
        /// Closes every mapping set.
        /// </remarks>
        protected override void OnClose()
        {
            foreach (RecordMappingSet ms in MappingSets)
            {
                ms.Close();
            }
        }

        /// <summary>
        /// Removes invalid field mappers from all mapping sets based on context constraints.
        /// </summary>
        /// <param name="context">The mapper verification context containing layout constraints and validation information.</param>
        /// <remarks>
        /// The current source and destination layouts are assigned to each mapping set before its mappers are checked.
        /// </remarks>
        public void RemoveInvalidMappers(MapperVerificationContext context)
        {
            // Layouts are re-applied before removal, because a set's layouts may be stale or
            // unset, for example after deserialization.
            foreach (RecordMappingSet ms in MappingSets)
            {
                ms.SourceLayout = SourceLayout;
                ms.DestinationLayout = DestinationLayout;
                ms.RemoveInvalidMappers(context);
            }

            var isTreeMapper = IsTreeMap;
        }

        internal event EventHandler<EventArgs> SelectedMappingSetIndexChanged;

        /// <summary>
        /// Processes source records through the field mapping configuration.
        /// </summary>
        /// <param name="sourceRecords">RecordList containing source data to be transformed.</param>
        /// <returns>
        /// RecordList containing the transformed destination data with source record references.
        /// </returns>
        /// <remarks>
        /// The source records are attached to the first destination record object.
        /// </remarks>
        public RecordList Process(RecordList sourceRecords)
        {
            // The derived Process fills args.DestinationRecords.
            var args = new MappingProcessArgs(sourceRecords);
            Process(args);

            // create a parent-child relationship between source and destination records
            foreach (var item in args.DestinationRecords)
            {
                // Only the first RecordObject receives the source records; this break keeps every
                // other destination record without a link to them.
                if (item is RecordObject destinationRecord)
                {
                    destinationRecord.SourceRecords.AddRange(sourceRecords);
                    break;
                }
            }

            return args.DestinationRecords;
        }

        /// <summary>
        /// Gets field mappers for a given source object in the first mapping set.
        /// </summary>
        /// <param name="source">The source meta object to find mappers for.</param>
        /// <returns>An enumerable collection of field mappers that have the specified source as their source.</returns>
        public IEnumerable<FieldMapperBase> GetMappersForSourceObject(IMetaObject source)
        {
            // Only set 0 is searched; this throws when there are no mapping sets.
            return MappingSets[0].FieldMappers.GetMappersForSourceObject(source);
        }

        /// <summary>
        /// Gets field mappers for a given destination object in the first mapping set.
        /// </summary>
        /// <param name="destination">The destination meta object to find mappers for.</param>
        /// <returns>An enumerable collection of field mappers that have the specified destination as their destination.</returns>
        public IEnumerable<FieldMapperBase> GetMappersForDestinationObject(IMetaObject destination)
        {
            return MappingSets[0].FieldMappers.GetMappersForDestinationObject(destination);
        }

        /// <summary>
        /// Verifies all mapping sets and user-defined anchors.
        /// </summary>
        /// <param name="context">The verification context used for error reporting and validation tracking.</param>
        /// <param name="contextIndex">The index used for error reporting context, indicating mapping group position.</param>
        /// <param name="contextType">The type of context for error reporting.</param>
        /// <remarks>
        /// A one-to-one mapper only verifies its first mapping set.
        /// </remarks>
        public virtual void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Null when the context is not a MapperVerificationContext; the context is then passed
            // on as null to each set.
            var ctx = context as MapperVerificationContext;
            for (int i = 0; i < MappingSets.Count; i++)
            {
                var mappingSet = MappingSets[i];
                // The owner is set again before verifying, because the set's Verify depends on
                // RecordMapper for its type checks and paths.
                mappingSet.RecordMapper = this;
                mappingSet.Verify(ctx, i, ContextType.Mapper);

                // Any extra sets in a one-to-one mapper are not verified, in line with the list
                // clearing itself on Add for one-to-one mappers.
                if (this is OneToOneMapper)
                {
                    break;
                }
            }

            for (int i = 0; i < UserDefinedAnchors.Count; ++i)
            {
                UserDefinedAnchors[i].Verify(context, i, ContextType.MapAnchor);
            }
        }

        internal DatabaseInfo[] GetDbInfos()
        {
            var list = new List<DatabaseInfo>();
            foreach (RecordMappingSet item in MappingSets)
            {
                list.AddRange(item.GetDbInfos());
            }
            return list.ToArray();
        }

        internal void ReplaceDbInfos(DatabaseInfoMapCollection maps)
        {
            foreach (RecordMappingSet item in MappingSets)
            {
                item.ReplaceDbInfos(maps);
            }
        }

        /// <summary>
        ///     Event fired when a mapper is modified
        /// </summary>
        public event EventHandler MapperModified;

        /// <summary>
        ///     Calls the <see cref="MapperModified" /> event, notifying listeners of a mapping change
        /// </summary>
        public void RaiseMapperModified()
        {
            // The event is raised with null event arguments rather than EventArgs.Empty.
            MapperModified?.Invoke(this, null);
        }

        /// <summary>
        ///     Gets the Source Meta Data.
        /// </summary>
        public IMetaObject SourceMeta => SourceLayout?.Meta;

        /// <summary>
        ///     Gets the Destination Meta Data.
        /// </summary>
        [XmlIgnore]
        public IMetaObject DestinationMeta => DestinationLayout?.Meta;
        #region ITransformer Members

        /// <summary>
        ///     Gets the destination field paths from the field mappers
        /// </summary>
        /// <returns>ObjectPath[] containing destination field paths</returns>
        public virtual ObjectPath[] GetDestinationPaths()
        {
            return GetPaths(false);
        }

        /// <summary>
        /// Gets the collection of record mapping sets.
        /// </summary>
        /// <value>
        /// The collection of RecordMappingSet instances defining the field mapping configurations.
        /// </value>
        /// <remarks>
        /// Each mapping set may be tied to a driver field value, so that different records use different mappings.
        /// </remarks>
        public RecordMappingSetList MappingSets => _MappingSetList;
        #endregion
        /// <summary>
        /// Creates a NetInterpreter instance configured with source and destination contexts.
        /// </summary>
        /// <returns>
        /// A NetInterpreter instance with declared variables for source, destination, and record information.
        /// </returns>
        /// <remarks>
        /// The interpreter is configured with:
        /// - Source context when available (SourcePath != null)
        /// - Destination context when available (DestinationPath != null)
        /// - RecordInfo context
        /// </remarks>
        public NetInterpreter CreateInterpreter()
        {
            // Paths are allowed to include child elements, so mapper expressions can reach nested
            // nodes.
            var interpreter = new NetInterpreter(false)
            {
                Options =
                {
                    AllowChildrenInPaths = true
                }
            };

            // Source is optional - skip declaration if undefined
            if (SourcePath != null)
            {
                // Source is declared with true and Destination with false for the same flag, so
                // the two are declared differently.
                interpreter.Declare("Source", SourcePath.Meta, true);
            }

            // Destination is optional - skip declaration if undefined
            if (DestinationPath != null)
            {
                interpreter.Declare("Destination", DestinationPath.Meta, false);
            }

            // Record info is always declared, even when neither layout is set.
            interpreter.Declare(ContextMetaObjects.RecordInfo.Name, ContextMetaObjects.RecordInfo, false);

            return interpreter;
        }

        /// <summary>
        /// Gets or sets the bit array tracking which destination fields have been mapped.
        /// </summary>
        /// <value>
        /// A BitArray where each bit corresponds to a destination field index; true indicates the field has been mapped.
        /// Returns null when no destination path is defined.
        /// </value>
        /// <remarks>
        /// The getter rebuilds the array from all mapping sets on each call.
        /// </remarks>
        [XmlIgnore]
        public BitArray DestinationFieldsMapped
        {
            get
            {
                if (DestinationPath == null)
                {
                    return null;
                }

                // The array is sized to the top-level element count of the destination meta; every
                // bit starts as false.
                _DestinationFieldsMapped =
                    new BitArray(DestinationPath.Meta.Elements.Count, false);

                foreach (RecordMappingSet ms in MappingSets)
                {
                    // Bits from all mapping sets are ORed together, so a field counts as mapped if
                    // any set maps it.
                    ms.MarkDestinationMapped(_DestinationFieldsMapped);
                }

                return _DestinationFieldsMapped;
            }
            set => _DestinationFieldsMapped = value;
        }
    }
}
