using static Selmerel.Localization.Localizable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Encapsulates a set of field mappings for a specific conditional context during record mapping.
    /// </summary>
    /// <remarks>
    /// A RecordMappingSet defines the field mapping configuration for transforming records
    /// from a source layout to a destination layout, optionally selected by a driver field value.
    /// </remarks>
    [Serializable]
    public class RecordMappingSet
    {
        

        /// <summary>
        /// Cache for the converted value; a null result is never cached, so the conversion is tried
        /// again on every read.
        /// </summary>
        private object _ConvertedDriverFieldValue;
        private ILayout _DestinationLayout;
        private RecordMapperBase _RecordMapper;
        private ILayout _SourceLayout;

        /// <summary>
        /// Field used to select this mapping set based on a field's value in the source data
        /// </summary>
        [XmlAttribute]
        public string DriverFieldName;

        /// <summary>
        /// Value of the driver field which determines this Mapping Set is used for current record mapping set
        /// </summary>
        [XmlAttribute]
        public string DriverFieldValue;

        /// <summary>
        /// Name of the Mapping Set. Used for tracking and debugging
        /// </summary>
        public string MappingSetName;

        /// <summary>
        /// Gets or sets the source layout for this mapping set
        /// </summary>
        [XmlIgnore] public ILayout SourceLayout
        {
            get => _SourceLayout;
            set => _SourceLayout = value;
        }

        /// <summary>
        /// Gets or sets the destination layout for this mapping set
        /// </summary>
        [XmlIgnore]
        public ILayout DestinationLayout
        {
            get => _DestinationLayout;
            set => _DestinationLayout = value;
        }

        /// <summary>
        /// Gets or sets the record mapper that uses this mapping set
        /// </summary>
        [XmlIgnore] public RecordMapperBase RecordMapper
        {
            get => _RecordMapper;
            set => _RecordMapper = value;
        }

        [XmlIgnore] public IMetaObject SourceMeta => SourceLayout?.Meta;

        [XmlIgnore] public IMetaObject DestinationMeta => DestinationLayout?.Meta;

        internal object ConvertedDriverFieldValue
        {
            get
            {
                // Once a value has been converted, it is kept even if DriverFieldValue or the
                // layout changes later.
                if (_ConvertedDriverFieldValue != null)
                {
                    return _ConvertedDriverFieldValue;
                }

                if (SourceMeta != null)
                {
                    try
                    {
                        // Assumes the owner is a ManyToOneMapper; any other owner type throws a
                        // NullReferenceException here instead of a TransferException.
                        _ConvertedDriverFieldValue = ValueConverter.ChangeType(DriverFieldValue,
                            SourceMeta.Elements[(RecordMapper as ManyToOneMapper).ManyToOneDriverFieldName].Type);
                    }
                    catch (DataConversionException e)
                    {
                        // Only conversion failures are wrapped with the invalid value in the
                        // message; other exceptions pass through unchanged.
                        throw new TransferException(string.Format(Messages.PivotFieldValueP0IsInvalid.Text,
                            DriverFieldValue), e);
                    }
                }

                return _ConvertedDriverFieldValue;
            }
        }

        [XmlIgnore] public FieldMapperBase SelectedMapper { get; set; }

        /// <summary>
        /// Gets the collection of field mappers for translating source layout fields into destination layout fields
        /// </summary>
        [XmlArrayItem(Type = typeof(DirectFieldMapper))]
        [XmlArrayItem(Type = typeof(CodeLookupMapper))]
        [XmlArrayItem(Type = typeof(TableLookupMapper))]
        [XmlArrayItem(Type = typeof(MultiColumnLookupMapper))]
        [XmlArrayItem(Type = typeof(SqlStatementMapper))]
        [XmlArrayItem(Type = typeof(ExpressionMapper))]
        [XmlArrayItem(Type = typeof(ValueMapper))]
        [XmlArrayItem(Type = typeof(NullMapper))]
        public MapperList FieldMappers
        {
            get => _FieldMappers;
            set => _FieldMappers = value;
        }

        private void BuildMapSequence()
        {
            // Rebuilt on every verification, so the order follows the current FieldMappers.
            _MapSequence.Clear();

            //add direct mappers
            for (int i = 0; i < FieldMappers.Count; i++)
            {
                var mapper = FieldMappers[i];
                if (mapper is ExpressionMapper || 
                    mapper is TableLookupMapper || 
                    mapper is MultiColumnLookupMapper)
                {
                    continue;
                }

                _MapSequence.Add(i);
            }

            //add table lookups
            for (int i = 0; i < FieldMappers.Count; i++)
            {
                var mapper = FieldMappers[i];
                if (mapper is TableLookupMapper || mapper is MultiColumnLookupMapper)
                {
                    _MapSequence.Add(i);
                    continue;
                }
            }

            //add expressions
            for (int i = 0; i < FieldMappers.Count; i++)
            {
                var mapper = FieldMappers[i];
                if (mapper is ExpressionMapper)
                {
                    _MapSequence.Add(i);
                }
            }
        }

        internal virtual void RemoveInvalidMappers(MapperVerificationContext context)
        {
            _FieldMappers.RemoveInvalidMappers(context);
        }

        /// <summary>
        /// Verifies the integrity of all field mappers and validates layout compatibility
        /// </summary>
        /// <param name="context">Verification context for error reporting</param>
        /// <param name="contextIndex">Index for error reporting context</param>
        /// <param name="contextType">Type of context for error reporting</param>
        public void Verify(VerificationContext context, int contextIndex, object contextType)
        {
            var ctx = context as MapperVerificationContext;
            CheckForZeroMaps(context, contextIndex);
            // Any error already in the context, from this set or from earlier ones, skips the rest
            // of this set's checks and the rebuild of the map sequence.
            if (context.Errors.Count > 0)
            {
                return;
            }

            FieldMappers.Verify(context, -1, ContextType.Mapper);

            if (RecordMapper is OneToManyMapper)
            {
                VerifyOneToMany(ctx, contextIndex, ContextType.RecordMapperSet);
            }
            else if (RecordMapper is ManyToOneMapper)
            {
                VerifyManyToOne(ctx, contextIndex, ContextType.RecordMapperSet);
            }

            // Runs only when verification got this far, so a set that stopped early keeps its
            // previous sequence.
            BuildMapSequence();
        }

        internal void CheckForZeroMaps(VerificationContext context, int contextIndex)
        {
            if (FieldMappers.Count == 0)
            {
                var message = string.Format(Messages.NoMappingInformationDefined.Text);
                // For mappers other than one-to-one, the message is prefixed with the group index,
                // so the user can tell which set has no mappings.
                if (!(RecordMapper is OneToOneMapper))
                {
                    message = string.Format(Messages.MappingGroupP0P1.Text
                        , contextIndex
                        , message);
                }

                context.Errors.Add(new VerificationMessage(message, "", contextIndex, ContextType.Mapper));
            }
        }

        private void VerifyFieldName(MapperVerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Throws when the owner has no source path; an empty DriverFieldName is accepted.
            if (!string.IsNullOrEmpty(DriverFieldName) && RecordMapper.SourcePath.Meta.Elements.IndexOf(DriverFieldName) < 0)
            {
                context.Errors.Add(new VerificationMessage(
                        string.Format(Messages.MappingPivotFieldP0DoesNotExistInSourceLayout.Text, DriverFieldName)
                        , ""
                        , contextIndex
                        , ContextType.RecordMapperSet));
            }
        }

        private void VerifyManyToOne(MapperVerificationContext context, int contextIndex, object contextType)
        {
            // Nothing is added between these two lines, so this early return never triggers.
            var previousCount = context.Errors.Count;

            if (context.Errors.Count > previousCount)
            {
                return;
            }

            var map = (RecordMapper as ManyToOneMapper);
            if (!string.IsNullOrEmpty(map.ManyToOneDriverFieldName))
            {
                // A missing value is reported, but the type check below still runs on the empty
                // value.
                if (string.IsNullOrEmpty(DriverFieldValue))
                {
                    context.Errors.Add(new VerificationMessage(
                        Messages.ManyToOneMappingPivotFieldValueIsNotProvided.Text
                        , ""
                        , contextIndex
                        , contextType));
                }

                if (!ValueConverter.IsValueValidForType(DriverFieldValue,
                        map.SourcePath.Meta.Elements[map.ManyToOneDriverFieldName].Type, false))
                {
                    context.Errors.Add(new VerificationMessage(
                            string.Format(Messages.ManyToOneMappingPivotFieldValueP0IsNotValidForTheDataType.Text, DriverFieldValue)
                            , ""
                            , contextIndex
                            , contextType));
                }
            }
        }

        private void VerifyOneToMany(MapperVerificationContext context, int contextIndex, object contextType)
        {
            VerifyFieldName(context, contextIndex, contextType);
        }

        internal void MarkDestinationMapped(BitArray array)
        {
            foreach (var map in FieldMappers)
            {
                // Throws when a mapper's destination index lies outside the array sized by the
                // destination meta.
                array[map.DestinationFieldIndex] = true;
            }
        }


        internal List<MapDictionaryItem> GetMapDictionaryItems(List<MapDictionaryItem> list)
        {
            foreach (var item in FieldMappers)
            {
                if (item is DirectMapperBase direct)
                {
                    var di = new MapDictionaryItem(direct.DestinationFieldPath, direct.DestinationFieldPath);
                    // Only distinct entries are added, as judged by MapDictionaryItem equality,
                    // across all sets that share the list.
                    if (!list.Contains(di))
                    {
                        list.Add(di);
                    }
                }
            }

            return list;
        }

        private MapperList _FieldMappers = new MapperList();

        internal List<int> _MapSequence = new List<int>();

        internal void Initialize(NetInterpreter interpreter)
        {
            foreach (var map in FieldMappers)
            {
                map.Initialize(interpreter);
            }
        }

        internal void Close()
        {
            foreach (var map in FieldMappers)
            {
                // Closes the mapper so that its held resources are released.
                map.Close();
            }
        }

        /// <summary>
        ///     Removes all mapping rules with the specified destination.
        /// </summary>
        /// <param name="meta">The object path whose mapping rules are removed.</param>
        /// <param name="deleteDescendents">Whether mapping rules below the specified path are removed too.</param>
        /// <remarks>
        ///     The <paramref name="deleteDescendents" /> option would care about mapping rules with destinations or sources
        ///     at the same level and below the specified destination reference.
        /// </remarks>
        public void RemoveMappers(ObjectPath meta, bool deleteDescendents)
        {
            // Iterates backwards so that RemoveAt does not shift the items still to be visited.
            for (var i = FieldMappers.Count - 1; i >= 0; i--)
            {
                var map = FieldMappers[i];

                if (map.DestinationPath == null)
                {
                    continue;
                }

                // Remove if both the same
                if (map.DestinationPath.GetPathWithoutElement() == meta)
                {
                    FieldMappers.RemoveAt(i);
                    continue;
                }

                // Remove if descendent of the specified destination object
                if (deleteDescendents && ObjectPath.IsAncestorOf(meta, map.DestinationPath))
                {
                    FieldMappers.RemoveAt(i);
                    continue;
                }

                // Only direct mappers are checked for matching source paths.
                if (!(map is DirectMapperBase direct))
                {
                    continue;
                }

                if (direct.SourcePath == null)
                {
                    continue;
                }

                if (direct.SourcePath == meta)
                {
                    FieldMappers.RemoveAt(i);
                }
                else if (deleteDescendents && ObjectPath.IsAncestorOf(meta, direct.SourcePath))
                {
                    FieldMappers.RemoveAt(i);
                }
            }
        }

        internal IEnumerable<DatabaseInfo> GetDbInfos()
        {
            var list = new List<DatabaseInfo>();
            foreach (var item in FieldMappers)
            {
                list.AddRange(item.GetDbInfos());
            }
            // Copied into an array, so callers cannot change the list.
            return list.ToArray();
        }

        internal void ReplaceDbInfos(DatabaseInfoMapCollection maps)
        {
            foreach (var item in FieldMappers)
            {
                item.ReplaceDbInfos(maps);
            }
        }
    }
}
