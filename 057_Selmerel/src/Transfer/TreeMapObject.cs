/*
 * Builds a tree that mirrors the destination metadata, with one node for each destination object
 * that has mappers on it or beneath it. Each node holds field mappers indexed by element position.
 * Each node picks an anchor source path, either user-defined, taken from the chain item, or the
 * common ancestor of its source paths, and rewrites cloned mappers relative to it. The root
 * constructor creates the shared DestinationPathTree, builds nodes recursively through children
 * and referenced objects, then indexes the nodes by anchor and destination. Initialize must run
 * before MapElements, because MapElements reads the arrays Initialize fills.
 * MapElementsWithDestinationPaths later runs the mappers that MapElements skips, and Verify checks
 * cardinality and mappers across the subtree.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Workflow;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
	[System.Diagnostics.DebuggerDisplay("{GetType().Name} {Destination.ToString()}")]
	internal class TreeMapObject
	{
		/// <summary>
		/// Filled only on the root by BuildHashTables, and the first node registered for a
		/// destination wins.
		/// </summary>
		readonly Dictionary<ObjectPath, TreeMapObject> _DestinationHash = new Dictionary<ObjectPath, TreeMapObject>();
		/// <summary>
		/// Several destination nodes can share one anchor, so each anchor maps to a list of nodes.
		/// </summary>
		readonly internal Dictionary<ObjectPath, List<TreeMapObject>> _SourceHash = new Dictionary<ObjectPath, List<TreeMapObject>>();
		/// <summary>
		/// Holds action names as both key and value, added once each by BuildElement.
		/// </summary>
		public readonly Dictionary<string, string> DirectPredecessors = new Dictionary<string, string>();
		const string Mapping = "Mapipng";
		static readonly TreeMapObject[] EmptyArray = Array.Empty<TreeMapObject>();

		/// <summary>
		/// Computed on first read and never reset, so elements assigned later are not reflected.
		/// </summary>
		private bool? _IsAnyElementMapped;
		/// <summary>
		/// Untouched mappers by element index, used by the cardinality checks and their messages.
		/// Elements holds the relative clones instead.
		/// </summary>
		private FieldMapperBase[] _OriginalElements;
		TreeMapObject[] Children;

		DestinationPathTree DestinationMappers;
		ObjectPath[] DistinctSourcePaths;
		FieldMapperBase[] Elements;
		internal bool HasDestinationElementsInMaps;
		/// <summary>
		/// One bit per element, set when that element's mapper has destination paths, so only
		/// MapElementsWithDestinationPaths runs it.
		/// </summary>
		BitArray HasDestinationPath;

		/// <summary>
		/// Null until Initialize fills it.
		/// </summary>
		FieldMapperBase[] MappableElements;

		TreeMapObject[] Referenced;

		public TreeMapObject(ITreeMapper mapper, DataflowChainItemBase chainItem = null)
		{
			this.ChainItem = chainItem;
			this.Init(mapper);
		}

		/// <summary>
		/// Builds a child node that shares the parent's DestinationPathTree and chain item. Only
		/// the root builds hash tables, so child nodes leave theirs empty.
		/// </summary>
		private TreeMapObject(NetInterpreter interpreter, ITreeMapper mapper, ObjectPath destination, TreeMapObject parent)
		{
			this.Parent = parent;
			// Must be set before Init, which reads DestinationMappers.
			this.DestinationMappers = parent.DestinationMappers;
			this.ChainItem = parent.ChainItem;

			this.Init(mapper, destination);
			this.BuildObject(mapper, interpreter);
		}

		[XmlIgnore]
		public ObjectPath Destination { get; private set; }

		[XmlIgnore]
		public ObjectPath AnchorPath { get; private set; }

		[XmlIgnore]
		TreeMapObject Parent { get; init; }

		DataflowChainItemBase ChainItem { get; }

		[XmlIgnore]
		public ITreeMapper TreeMapper { get; private set; }

		string DestinationPath => Destination.ToString();

		[XmlIgnore]
		MapperList Mappers { get; set; }

		public bool HasConstantMaps
		{
			// True when a node maps elements but has no anchor path.
			get { return IsAnyElementMapped && AnchorPath == null; }
		}

		internal bool AnyDescendentHasConstantMaps
		{
			get
			{
				// Recurses through the whole subtree and skips null slots. BuildHashTables calls
				// it on every node, so subtrees are walked repeatedly.
				if (Children.Any(t => t != null && (t.HasConstantMaps || t.AnyDescendentHasConstantMaps)))
					return true;

				return Referenced.Any(t => t != null && (t.HasConstantMaps || t.AnyDescendentHasConstantMaps));
			}
		}

		public bool IsAnyElementMapped
		{
			get
			{
				if (_IsAnyElementMapped != null) return _IsAnyElementMapped.Value;
				_IsAnyElementMapped = Elements.Any(t => t != null);
				return _IsAnyElementMapped.Value;
			}
		}

		public Anchor UserAnchor { get; }

		void Init(ITreeMapper mapper)
		{
			// Order matters: Init needs the tree, and BuildHashTables walks the children and
			// anchors that BuildObject creates.
			this.DestinationMappers = new DestinationPathTree(mapper);
			this.Init(mapper, new ObjectPath(mapper.DestinationMeta));
			this.BuildObject(mapper, mapper.CreateInterpreter());
			this.BuildHashTables();
		}

		void Init(ITreeMapper mapper, ObjectPath destination)
		{
			this.TreeMapper = mapper;
			this.Destination = destination;

			// These arrays are sized from the metadata counts, so an element, child or referenced
			// index addresses its slot directly.
			this.Elements = new FieldMapperBase[destination.Meta.Elements.Count];
			this.HasDestinationPath = new BitArray(this.Elements.Length);
			this._OriginalElements = new FieldMapperBase[destination.Meta.Elements.Count];
			this.Referenced = new TreeMapObject[destination.Meta.Referenced.Count];
			this.Children = new TreeMapObject[destination.Meta.Children.Count];

			// Gets the shared empty list when nothing maps into this destination.
			this.Mappers = this.DestinationMappers.Get(destination);
		}

		void BuildHashTables(
			IDictionary<ObjectPath, List<TreeMapObject>> sourceHash,
			IDictionary<ObjectPath, TreeMapObject> destinationHash)
		{
			// A node is registered only if it has an anchor or has constant maps on it or below
			// it. Recursion still visits every built child either way.
			if (AnchorPath != null || HasConstantMaps || AnyDescendentHasConstantMaps)
			{
				if (AnchorPath != null)
				{
					if (sourceHash.ContainsKey(AnchorPath))
					{
						sourceHash[AnchorPath].Add(this);
					}
					else
					{
						sourceHash[AnchorPath] = new List<TreeMapObject> { this };
					}
				}

				if (!destinationHash.ContainsKey(Destination))
				{
					destinationHash[Destination] = this;
				}
			}

			foreach (TreeMapObject child in Children.Where(tmo => tmo != null))
			{
				child.BuildHashTables(sourceHash, destinationHash);
			}

			foreach (TreeMapObject refer in Referenced.Where(tmo => tmo != null))
			{
				refer.BuildHashTables(sourceHash, destinationHash);
			}
		}

		private void BuildHashTables()
		{
			this.BuildHashTables(this._SourceHash, this._DestinationHash);
		}

		internal IEnumerable<TreeMapObject> GetMapObjectForSource(ObjectPath meta)
		{
			if (!_SourceHash.TryGetValue(meta, out List<TreeMapObject> o)) return EmptyArray;
			// Returns a copy, so callers cannot alter the stored list.
			return o.ToArray();
		}

		internal TreeMapObject GetMapObjectForDestination(ObjectPath meta)
		{
			if (!_DestinationHash.TryGetValue(meta, out var o)) return null;
			return o;
		}

		public void MapElements(IDataflowTask args)
		{
			// Resolves one source object per distinct source object path, keyed by its string
			// form. The lookup below depends on Initialize having put each direct mapper's
			// SourceObjectPath into DistinctSourcePaths.
			Dictionary<string, IDataObject> sourceObjectDictionary = DistinctSourcePaths.ToDictionary(item => item.ToString(),
				item => GetObject(item, args.Source));

			foreach (FieldMapperBase m in MappableElements)
			{
				switch (m)
				{
					case DirectMapperBase { } dm:
					{
						dm.Process(args, sourceObjectDictionary[dm.SourceObjectPath.ToString()]);
						break;
					}

					case ExpressionMapper { } exm:
						// Expression mappers receive no resolved source object.
						exm.Process(args, null);
						break;
				}
			}

			if (HasDestinationElementsInMaps)
			{
				// Stores the source on the destination so MapElementsWithDestinationPaths can read
				// it back from dest.Source.
				args.Destination.Source = args.Source;
			}
		}

		private IDataObject GetObject(ObjectPath path, IDataObject start)
		{
			// Fast walk when the path starts at start's metadata. Parent, Referenced and Message
			// nodes move the current object, Context nodes are skipped, and any other member type
			// stops the walk and returns the current object. A null at any step yields null. Paths
			// rooted elsewhere go to path.GetObject.
			if (path.Nodes[0].Meta == start.Meta)
			{
				IDataObject value = start;
				foreach (ObjectPathNode node in path.Nodes)
				{
					if (value == null) return null;
					switch (node.MemberType)
					{
						case MemberType.Parent:
							value = value.Parent;
							break;
						case MemberType.Referenced:
							value = value.GetReferenced(node.Index);
							break;
						case MemberType.Message:
						{
							if (value is IDataObjectWithMessages m)
							{
								value = m.MessageObject;
							}
							else
							{
								value = null;
							}

							break;
						}
						case MemberType.Context:
							break;
						default:
							return value;
					}
				}

				return value;
			}

			return path.GetObject(start, false);
		}

		public void MapElementsWithDestinationPaths(RecordObject dest)
		{
			if (!HasDestinationElementsInMaps)
				return;

			// args.Destination may have been changed by the for-each processing
			var args = new FieldMapperArgs(dest.Source ?? this.TreeMapper.SourceMeta.NullObject, dest, this.TreeMapper);
			for (int i = 0; i < Elements.Length; ++i)
			{
				if (Elements[i] == null)
					continue;

				if (!HasDestinationPath[i])
					continue;

				Elements[i].Process(args, null);
			}

			// Clears the stored source so it is not reused for this record.
			dest.Source = null;
		}

		void BuildObject(ITreeMapper mapper, NetInterpreter interpreter)
		{
			BuildElements(mapper, interpreter);

			var dpt = this.DestinationMappers;
			// When nothing is mapped beneath this destination, the node stays a leaf with all
			// child and referenced slots null.
			if (!dpt.ContainsDescendents(Destination))
				return;

			for (int i = 0; i < Destination.Meta.Referenced.Count; ++i)
			{
				var target = new ObjectPath(Destination, Destination.Meta.Referenced[i].Name);
				// The slot stays null when nothing maps to the target itself or beneath it.
				if (!dpt.Contains(target) && !dpt.ContainsDescendents(target))
					continue;
				Referenced[i] = new TreeMapObject(interpreter, mapper, target, this) { Parent = this };
			}

			for (int i = 0; i < Destination.Meta.Children.Count; ++i)
			{
				var target = new ObjectPath(Destination, Destination.Meta.Children[i].Name);
				if (!dpt.Contains(target) && !dpt.ContainsDescendents(target))
					continue;
				this.Children[i] = new TreeMapObject(interpreter, mapper, target, this) { Parent = this };
			}
		}

		void BuildElements(ITreeMapper mapper, NetInterpreter interpreter)
		{
			// With no mappers, AnchorPath stays null and no elements are set.
			if (this.Mappers.Count <= 0)
				return;
			if (mapper.UserDefinedAnchors.Contains(Destination.Meta.Name))
				AssignUserDefinedAnchor(mapper);
			else
				ComputeAnchor();

			ObjectPath anchor = AnchorPath ?? new ObjectPath(this.TreeMapper.SourceMeta);
			var verificationMapper = new VerificationMapper(anchor, Destination);
			var interp = verificationMapper.CreateInterpreter();
			interp.Options.AllowChildrenInPaths = false;
			// Only mappers whose destination is an element are placed in Elements.
			foreach (FieldMapperBase m in Mappers.Where(fieldMapper => fieldMapper.DestinationPath.IsElement))
			{
				var mapperClone = m;

				BuildElement(mapperClone, interpreter);
			}
		}

		private void ComputeAnchor()
		{
			// The chain item's anchor applies only to the root node.
			if (Parent is null && ChainItem?.Anchor != null)
			{
				AnchorPath = ChainItem.Anchor;
			}
			else
			{
				AnchorPath = ComputeAnchor(TreeMapper,
					Mappers.Where(fieldMapper => fieldMapper.DestinationPath.IsElement).ToArray());
			}

			// For workflow documents the anchor is always replaced by the document context's
			// source metadata, overriding whatever was chosen above.
			if (ChainItem?.DocumentContext.Document is WorkflowDocumentBase)
			{
				AnchorPath = new ObjectPath(ChainItem.DocumentContext.SourceMeta);
			}
		}

		private void AssignUserDefinedAnchor(ITreeMapper mapper)
		{
			var anchor = (FlowFieldMapper)mapper.UserDefinedAnchors.FindForFullPath(Destination.Meta.Name);
			AnchorPath = new ObjectPath(anchor.SourcePath);
			try
			{
				AnchorPath.Validate(mapper.SourceMeta);
			}
			catch (CPException ex)
			{
				// Rewraps a validation failure so the message names both the anchor path and the
				// destination.
				throw new TransferException(string.Format(Messages.InvalidSourcePathP0InUserDefinedAnchorForP1.Text, AnchorPath, Destination), ex, null);
			}
		}

		void BuildElement(FieldMapperBase mapper, NetInterpreter interpreter)
		{
			// The original is stored in both arrays here, and the Elements slot is later replaced
			// by the clone.
			Elements[mapper.DestinationPath.ElementIndex] = _OriginalElements[mapper.DestinationPath.ElementIndex] = mapper;

			if (mapper.HasDestinationPaths)
			{
				HasDestinationElementsInMaps = true;
			}

			foreach (ObjectPath path in mapper.SourcePaths)
			{
				// Each source path must be cardinality-consistent with the anchor. Otherwise
				// another consistent source path among this node's mappers is looked up so the
				// error can name it.
				if (!AnchorPath.IsCardinalityConsistent(path))
				{
					var with = Mappers.SelectMany(item => item.SourcePaths)
						.FirstOrDefault(item => !item.IsEqual(path) && item.IsCardinalityConsistent(AnchorPath));

					// Uses a workflow-specific message when no partner path exists and the path
					// has a child.
					if (with == null && path.HasChild && AnchorPath.FirstNode.Name == "Workflow")
					{
						throw new TransferException(string.Format(Messages.SourcePathP0CannotBeMapped_CollectionsAreNotAllowedInWorkflow.Text, path));
					}

					// When no partner is found, string.Format renders the null argument as empty
					// text.
					throw new TransferException(string.Format(Messages.SourcePathsP0AndP1HaveDifferentCardinality_UseJoinTransformationIfYouWantToCombineDataFromTwoDifferentStreams.Text, path, with));
				}
			}

			if (this.ChainItem is not null)
			{
				if (mapper is DirectFieldMapper directFieldMapper)
				{
					var predecessorName = directFieldMapper.SourcePath.NonDefaultTopMetaName; //e.g. dnr.ServerName = Var1.Output 
					var action = this.ChainItem.DocumentContext.Document.Actions[predecessorName];

					// Records only single-processor actions that are not context parameters or
					// singletons. The ContainsKey check avoids the exception Dictionary.Add throws
					// on a duplicate.
					if (!action.IsContextParameterOrSingleton && action.IsSingleProcessor &&
						!DirectPredecessors.ContainsKey(action.Name))
					{
						DirectPredecessors.Add(action.Name, action.Name);
					}
				}
			}

			// The clone is rewritten, so the original in _OriginalElements keeps the paths used by
			// verification.
			FieldMapperBase mapperClone = (FieldMapperBase)mapper.Clone();

			if (AnchorPath != null || mapper.HasDestinationPaths)
			{
				// The array can hold a null AnchorPath when only destination paths force the
				// rewrite.
				mapperClone.MakePathsRelativeTo(interpreter, new[] { AnchorPath, Destination });
			}

			Elements[mapper.DestinationPath.ElementIndex] = mapperClone;

			HasDestinationPath[mapper.DestinationPath.ElementIndex] = mapper.HasDestinationPaths;
		}

		public void Initialize()
		{
			// Recursive and must run after construction, since it fills MappableElements and
			// DistinctSourcePaths for MapElements.
			ObjectPath anchor = AnchorPath ?? new ObjectPath(this.TreeMapper.SourceMeta);
			var verificationMapper = new VerificationMapper(anchor, Destination);
			var interpreter = verificationMapper.CreateInterpreter();
			interpreter.Options.AllowChildrenInPaths = false;

			foreach (FieldMapperBase m in Elements.Where(mapper => mapper != null))
			{
				m.Initialize(interpreter);
			}

			foreach (TreeMapObject tmo in Children.Where(tmo => tmo != null))
			{
				tmo.Initialize();
			}

			foreach (TreeMapObject tmo in Referenced.Where(tmo => tmo != null))
			{
				tmo.Initialize();
			}

			// Mappers with destination paths are excluded here, and
			// MapElementsWithDestinationPaths runs them later.
			MappableElements = Elements.Where(item => item != null && !item.HasDestinationPaths).ToArray();

			MappableElements.OfType<DirectMapperBase>().ForEach(item =>
			{
				// MapElements looks up source objects by this SourceObjectPath.
				item.SourceObjectPath = item.SourcePath.GetObjectPath();
			});

			DistinctSourcePaths = MappableElements.OfType<DirectMapperBase>().Select(item => item.SourceObjectPath).Distinct()
				.ToArray();
		}

		public static ObjectPath ComputeAnchor(ITreeMapper mapper, IEnumerable<FieldMapperBase> mappers)
		{
			// For tree sources the anchor is the common ancestor of all source paths with the
			// aggregate child removed, and it may be null. Other sources get a validated path
			// named after the source metadata.
			if (mapper.SourceMeta.IsTree())
			{
				var paths = GetPaths(mappers).ToArray();
				var anchorPath = ObjectPath.FindCommonAncestor(paths, true);
				if (anchorPath is not null)
				{
					// override the anchor element's name in case of recursion
					if (anchorPath.Nodes.Count > 0)
						anchorPath.Nodes.SetName(0, mapper.SourceMeta.Name);
				}
				// leaving the responsibility of returning root
				// object path as appropriately to ObjectPath.FindCommonAncestor
				return anchorPath;
			}

			var anchor = new ObjectPath(mapper.SourceMeta.Name);
			anchor.Validate(mapper.SourceMeta);
			return anchor;
		}

		static List<ObjectPath> GetPaths(IEnumerable<FieldMapperBase> mappers)
		{
			return mappers.SelectMany(fieldMapper => fieldMapper.SourcePaths, (fieldMapper, path) => path.GetWithoutAggregateChild()).ToList();
		}

		internal void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			// Returns once any error exists, so after the first failing node no later node is
			// checked.
			if (context.Errors.Count > 0)
				return;

			if (context.Errors.Count == 0)
				VerifyCardinality(context, contextIndex, contextType);

			if (AnchorPath is not null)
			{
				// Each node uses its own context, and its errors are copied into the shared one.
				var c = new MapperVerificationContext(AnchorPath.Meta, Destination.Meta);
				c.Interpreter.Options.AllowChildrenInPaths = false;
				// Expression mappers are not passed to VerifyMapper.
				foreach (FieldMapperBase m in Elements.Where(mapper => mapper is not ExpressionMapper && mapper != null)
				)
				{
					Selmerel.Transfer.FieldMapperBase.VerifyMapper(c, m, contextIndex, contextType);
				}

				if (c.Errors.Count > 0)
				{
					context.Errors.AddRange(c.Errors, false);
				}
			}

			foreach (TreeMapObject tmo in Children.Where(tmo => tmo != null))
			{
				tmo.Verify(context, contextIndex, contextType);
			}

			foreach (TreeMapObject tmo in Referenced.Where(tmo => tmo != null))
			{
				tmo.Verify(context, contextIndex, contextType);
			}

		}

		void VerifyCardinality(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			// The user anchor is looked up by the destination path string, and a null result
			// selects automatic checking.
			var anchor = (Anchor)this.TreeMapper.UserDefinedAnchors[this.DestinationPath];

			if (anchor is null)
			{
				VerifyCardinalityWithAutoAnchor(context, contextIndex, contextType);
			}
			else
			{
				VerifyCardinalityWithUserAnchor(context, contextIndex, contextType, anchor);
			}
		}

		private void VerifyCardinalityWithAutoAnchor(VerificationContext context, int contextIndex = -1,
			object contextType = null)
		{
			// Nodes without an anchor are not checked.
			if (AnchorPath == null) return;

			ObjectPath sourcePath = null;
			int mapperIndex = -1;
			for (int i = 0; i < _OriginalElements.Length; i++)
			{
				FieldMapperBase m = _OriginalElements[i];

				if (m == null) continue;
				ObjectPath[] paths = m.SourcePaths;
				if (paths.Length == 0) continue;

				// The first mapper that has source paths becomes the reference named in the error.
				if (sourcePath == null)
				{
					mapperIndex = i;
					sourcePath = paths[0];
				}

				// Stops at the first inconsistency. If that reference mapper fails itself, both
				// indexes are equal and AddError uses the single-element message.
				if (paths.Any(path => !AnchorPath.IsCardinalityConsistent(path)))
				{
					AddError(context, contextIndex, contextType, mapperIndex, i);
					return;
				}
			}
		}

		private void VerifyCardinalityWithUserAnchor(VerificationContext context, int contextIndex, object contextType,
			Anchor anchor)
		{
			for (int i = 0; i < _OriginalElements.Length; i++)
			{
				FieldMapperBase m = _OriginalElements[i];

				if (m == null) continue;
				ObjectPath[] paths = m.SourcePaths;
				if (paths.Length == 0) continue;

				// Reports only the first inconsistent path of the first offending mapper, and the
				// return ends the check.
				foreach (var path in paths.Where(path => !anchor.SourcePath.IsCardinalityConsistent(path)))
				{
					AddAnchorCardinalityError(context, contextIndex, contextType, path, anchor.SourcePath, i);
					return;
				}
			}
		}

		private void AddAnchorCardinalityError(VerificationContext context, int contextIndex, object contextType,
			ObjectPath sourceElement,
			ObjectPath anchorPath, int mapperIndex)
		{
			var mapper = _OriginalElements[mapperIndex];
			string message = string.Format(Messages.ElementsP0IsMappedToSourceP1WhoseCardinalityIsInconsistentWithTheUserdefinedAnchorPathP2.Text,
				mapper.DestinationFieldPath, sourceElement, anchorPath);
			context.Errors.Add(new VerificationMessage(message, Mapping, contextIndex, contextType));
		}

		void AddError(VerificationContext context, int contextIndex, object contextType, int firstMapperIndex, int secondMapperIndex)
		{
			var firstMapper = _OriginalElements[firstMapperIndex];
			var secondMapper = _OriginalElements[secondMapperIndex];

			// Equal indexes, for example 2 and 2, produce the single-element message, while 2 and
			// 5 produce the message that names both elements.
			string message = firstMapperIndex == secondMapperIndex
				? string.Format(Messages.ElementP0IsMappedToASourceWhoseCardinalityIsInconsistentWithTheAnchorPath.Text, firstMapper.DestinationFieldPath)
				: string.Format(Messages.ElementsP0AndP1AreMappedToSourceElementsWithInconsistentCardinality.Text,
					firstMapper.DestinationFieldPath, secondMapper.DestinationFieldPath);

			context.Errors.Add(new VerificationMessage(message, Mapping, contextIndex, contextType));
		}
	}
}
