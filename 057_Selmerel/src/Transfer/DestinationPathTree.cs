/*
 * Groups the field mappers of the first mapping set by their destination path with the element
 * stripped, so a destination object can look up the mappers that write into it. The constructor
 * builds the index. UpdateAll rebuilds all of it, and UpdateDestination refills a single group
 * with valid mappers only. Lookups of unknown paths return a shared empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
	internal class DestinationPathTree
	{
		/// <summary>
		/// Shared by every miss in Get, so a caller that adds to it changes the result of every
		/// later miss.
		/// </summary>
		private static readonly MapperList NullList = new MapperList();
		/// <summary>
		/// Keyed by the result of GetPathWithoutElement on each mapper's destination path, which is
		/// the object that owns the mapped field.
		/// </summary>
		readonly Dictionary<ObjectPath, MapperList> _Mappers = new Dictionary<ObjectPath, MapperList>();
		readonly NetInterpreter Interpreter;
		readonly ITreeMapper Mapper;

		public DestinationPathTree(ITreeMapper mapper)
		{
			this.Mapper = mapper;
			// Created once here, and its Context is used by Add to validate every source path.
			this.Interpreter = mapper.CreateInterpreter();
			AddRange(mapper.MappingSets[0].FieldMappers);
		}

		public IEnumerable<ObjectPath> DestinationPaths => _Mappers.Keys;

		private void AddRange(IEnumerable<FieldMapperBase> mappers)
		{
			foreach (var mapper in mappers)
			{
				this.Add(mapper);
			}
		}

		private void Clear()
		{
			_Mappers.Clear();
		}

		private void Add(FieldMapperBase mapper)
		{
			foreach (ObjectPath sourcePath in mapper.SourcePaths)
			{
				// Source paths are validated before the null-destination check, so mappers without
				// a destination still get their sources validated.
				sourcePath.Validate(this.Interpreter.Context);
			}

			if (mapper.DestinationPath == null)
				return;

			var path = mapper.DestinationPath.GetPathWithoutElement();
			var mapperList = GetOrCreateMapperList(path);
			mapperList?.Add(mapper);
		}

		private MapperList GetOrCreateMapperList(ObjectPath path)
		{
			if (!_Mappers.TryGetValue(path, out MapperList mapperList))
			{
				mapperList = new MapperList();
				_Mappers.Add(path, mapperList);
			}

			return mapperList;
		}

		public void UpdateAll()
		{
			Clear();
			AddRange(Mapper.MappingSets[0].FieldMappers);
		}

		public void UpdateDestination(ObjectPath destinationPath)
		{
			var path = destinationPath.GetPathWithoutElement();

			MapperList list = GetOrCreateMapperList(path);

			// Only this group is cleared and refilled, and the key is created even when no mapper
			// qualifies, so Contains then reports true. Unlike Add, this path filters mappers with
			// IsValid and skips source validation.
			list.Clear();
            
			foreach (var mapper in Mapper.MappingSets[0].FieldMappers)
			{
				// IsValid runs first, which ensures DestinationPath is non-null before it is
				// dereferenced.
				if (IsValid(mapper) && mapper.DestinationPath.GetPathWithoutElement() == path)
					list.Add(mapper);
			}
		}

		private bool IsValid(FieldMapperBase fieldMapper)
		{
			return fieldMapper.Errors.Count == 0 && fieldMapper.DestinationPath != null &&
				   fieldMapper.DestinationPath.Status == ObjectPath.ValidationStatus.Valid;
		}

		public MapperList Get(ObjectPath path)
		{
			if (!_Mappers.TryGetValue(path, out MapperList mappers))
				return NullList;
			return mappers;
		}

		public bool Contains(ObjectPath path)
		{
			return _Mappers.ContainsKey(path);
		}

		public bool ContainsDescendents(ObjectPath path)
		{
			// Scans every key linearly for one that lies beneath the given path.
			return _Mappers.Keys.Any(path.IsAncestorOf);
		}

		public IEnumerable<FieldMapperBase> GetMappersForDestination(ObjectPath destination)
		{
			if (!this._Mappers.ContainsKey(destination))
				return NullList.ToArray();
			return this._Mappers[destination].ToArray();
		}
	}
}
