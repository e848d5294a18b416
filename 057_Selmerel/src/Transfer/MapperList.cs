using System;
using System.Collections.Generic;

using Selmerel.Core;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Provides an easily searchable and indexable generic list container for FieldMappers
	/// </summary>
	[Serializable]
	public class MapperList : List<FieldMapperBase>
	{
        #region Fields
        /// <summary>
        /// One mapper per destination path; Add replaces any earlier mapper for the same path.
        /// </summary>
        private readonly Dictionary<string, FieldMapperBase> _DestinationNameIndex = new Dictionary<string, FieldMapperBase>();
        private readonly Dictionary<string, List<FieldMapperBase>> _SourceNameIndex = new Dictionary<string, List<FieldMapperBase>>(); //use a list since mappings from source to target may share the same source field
        #endregion

		/// <summary>
		/// Gets a Mapper instance by its destination name, returns null if destination path is not found
		/// </summary>
		/// <param name="destinationPath">Destination path</param>
		/// <returns>Mapper if a mapper exists for the corresponding destination path, null otherwise</returns>
		public FieldMapperBase FindForFullPath(string destinationPath)
		{
            // Returns null when the path is unknown.
            return _DestinationNameIndex.GetValueOrDefault(destinationPath);
		}

        //adds mapper if it is from source to a destination field

		private void AddToSourceIndex(FieldMapperBase mapper)
		{
			// Only direct mappers have a source field path, so other mappers are never in the
			// source index.
			if (!(mapper is DirectMapperBase directMapper))
                return;

            if (_SourceNameIndex.TryGetValue(directMapper.SourceFieldPath, out var list))
            {
                list.Add(mapper);
            }
            else
            {
                _SourceNameIndex.Add(directMapper.SourceFieldPath, new List<FieldMapperBase>()
                {
	                mapper
                });
            }
		}

		private void RemoveFromSourceIndex(FieldMapperBase mapper)
		{
			// Removes only this mapper from the entry for its source path, so other mappers
			// sharing that source field stay in the source index.
			if (mapper is DirectMapperBase directMapper
				&& _SourceNameIndex.TryGetValue(directMapper.SourceFieldPath, out var list) && list.Remove(mapper) && list.Count == 0)
				_SourceNameIndex.Remove(directMapper.SourceFieldPath);
		}

		/// <summary>
		/// Gets or sets a Mapper instance by its destination name
		/// </summary>
		/// <param name="destinationName">Destination name</param>
		/// <returns>The corresponding mapper instance</returns>
		public FieldMapperBase this[string destinationName]
		{
			get
			{
				return _DestinationNameIndex.TryGetValue(destinationName, out var mapper) ? mapper : null;
			}

			set
			{
				// Any mapper already at this name is removed first; Add then keys the value by its
				// own DestinationFieldPath, not by destinationName.
				if (_DestinationNameIndex.TryGetValue(destinationName, out var mapper))
				{
					Remove(mapper);
				}
				Add(value);
			}
		}

		/// <summary>
		/// Calls Add to add a mapper. But if a mapper exists for the same 
		/// destination path, it updates it instead.
		/// </summary>
		/// <param name="mapper">The mapper to be added or updated</param>
		public void AddOrReplace(FieldMapperBase mapper)
		{
			this[mapper.DestinationPath.ToString()] = mapper;
		}

		/// <summary>
		/// Provides an enumeration of the list 
		/// </summary>
		/// <param name="sourceName">Source name</param>
		/// <returns>Enumeration of mappers</returns>
		public IEnumerable<FieldMapperBase> GetForSourceFieldPath(string sourceName)
		{
			// An unknown source yields an empty sequence rather than null.
			return !_SourceNameIndex.TryGetValue(sourceName, out var list) ? Array.Empty<FieldMapperBase>() : list;
		}

		public void Verify(VerificationContext context, int contextIndex, object contextType)
		{
			var mapperContext = (MapperVerificationContext)context;
			for (int i = 0; i < Count; i++)
			{
				var mapper = this[i];
				FieldMapperBase.VerifyMapper(mapperContext, mapper, i, contextType);
			}
		}

		/// <summary>
		/// Determines whether the <see cref="MapperList" /> contains a destination property.
		/// </summary>
		/// <param name="destinationFieldName">The property name to locate in the <see cref="MapperList" />.</param>
		/// <returns>
		/// <c>true</c> if the <see cref="MapperList" /> contains the specified destination field name; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(string destinationFieldName)
		{
			return _DestinationNameIndex.TryGetValue(destinationFieldName, out _);
		}

        internal void RemoveInvalidMappers(MapperVerificationContext context)
        {
            var mappersToRemove = new List<FieldMapperBase>();
            foreach (FieldMapperBase mapper in this)
            {
                // Counting errors before and after tells whether this mapper's own Verify added
                // any.
                int errCount = context.Errors.Count;
                mapper.Verify(context, -1, ContextType.Mapper);
                // A mapper can be listed twice here; Remove on the second pass finds nothing more
                // to remove.
                if (mapper.DestinationPath == null || !mapper.DestinationPath.IsValid(context.MapContext.DestinationMeta))
                {
                    mappersToRemove.Add(mapper);
                }

                if (mapper is DirectFieldMapper && context.Errors.Count > errCount)
                {
                    mappersToRemove.Add(mapper);
                }
            }

            // Removal is deferred because the list cannot change while it is being enumerated.
            foreach (FieldMapperBase mapper in mappersToRemove)
            {
                Remove(mapper);
            }
        }

        #region Overloaded Methods (to keep consistent behavior with source and destination index)
        /// <summary>
        /// Overloaded method which add the mapper to the list as well as destination and source index
        /// </summary>
        /// <param name="mapper">The mapper to be added</param>
        public new void Add(FieldMapperBase mapper)
		{
			//move the existing one if it is already added before
			if (_DestinationNameIndex.ContainsKey(mapper.DestinationFieldPath))
			{
				FieldMapperBase other = this[mapper.DestinationFieldPath];
				// Adding the same instance again is a no-op, so indexes never hold duplicates.
				if (other == mapper)
				{
					return;
				}
				else
				{
					Remove(other);
				}
			}
			// The index entries are added before the list entry; Dictionary.Add throws on a
			// duplicate key, which the check above prevents.
			_DestinationNameIndex.Add(mapper.DestinationFieldPath, mapper);
			AddToSourceIndex(mapper);
			base.Add(mapper);
		}

        /// <summary>
        /// Overloaded method which removes the mapper to from the list as well as from destination and source index
        /// </summary>
        /// <param name="mapper">The mapper to be removed</param>
        public new void Remove(FieldMapperBase mapper)
		{
			_DestinationNameIndex.Remove(mapper.DestinationFieldPath);
			RemoveFromSourceIndex(mapper);
			base.Remove(mapper);
		}

		/// <summary>
		/// Removes the mapper for a destination path
		/// </summary>
		/// <param name="destinationPath">The destination path for which to remove the mapper</param>
		public void RemoveForDestination(string destinationPath)
		{
			if (_DestinationNameIndex.TryGetValue(destinationPath, out var mapper))
			{
				Remove(mapper);
			}
		}

        /// <summary>
        /// Remove the mapper at specific index
        /// </summary>
        /// <param name="index">The index of mapper to be removed</param>
        public new void RemoveAt(int index)
		{
			//remove from the destination index
			_DestinationNameIndex.Remove(this[index].DestinationFieldPath);

			//remove from the source index
			RemoveFromSourceIndex(this[index]);

			base.RemoveAt(index);
		}

		/// <summary>
		/// Removes all the mappers 
		/// </summary>
		public new void Clear()
		{
			_DestinationNameIndex.Clear();
			_SourceNameIndex.Clear();
			base.Clear();
		}
        #endregion

		public FieldMapperBase FindMapperForSourceField(string sourceFieldName)
		{
			foreach (FieldMapperBase mapper in this)
			{
				if (mapper is DirectMapperBase sourceMapper && sourceMapper.SourceFieldPath == sourceFieldName)
				{
					return sourceMapper;
				}
			}
			return null;
		}

		public IEnumerable<FieldMapperBase> GetMappersForSourceObject(IMetaObject meta)
		{
			foreach (FieldMapperBase mapper in this)
			{
				if (mapper is DirectMapperBase sourceMapper)
				{

					// Only element paths whose parent node matches meta are returned.
					if (sourceMapper.SourcePath != null
					    && sourceMapper.SourcePath.IsElement
					    && IsObjectSame(sourceMapper.SourcePath, meta))
					{
						yield return sourceMapper;
					}
				}
			}
		}

		public IEnumerable<FieldMapperBase> GetMappersForDestinationObject(IMetaObject meta)
		{
			foreach (FieldMapperBase mapper in this)
			{
				var destMapper = mapper;
				if (mapper.DestinationPath != null && mapper.DestinationPath.IsElement && IsObjectSame(mapper.DestinationPath, meta))
				{
					yield return destMapper;
				}
			}
		}

		private bool IsObjectSame(ObjectPath objectPath, IMetaObject meta)
		{
			//check if it is part element type or the type itself
			return objectPath.Nodes.Count > 1 && objectPath.Nodes[objectPath.Nodes.Count - 2].Meta == meta;
		}
	}
}
