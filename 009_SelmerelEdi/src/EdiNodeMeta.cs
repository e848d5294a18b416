/*
 * Base for metadata nodes that own an ordered node list. Elements, Children and Referenced are
 * views taken from that list, and member lookups by name search them in that order. The class
 * finds segment references in the tree, walks it by type with a depth limit and a path check,
 * writes itself and its nodes as pipe-delimited lines, and walks a data object to yield its
 * segment instances in node order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Edi
{
	[Serializable]
	[DebuggerDisplay("{GetType().Name} {Name} MaxOccurs={MaxOccurs}")]
	public abstract class EdiNodeMeta : EdiBase, IMetaObject, INamed, ISupportsCardinality, ISupportsNodeSequence
	{
		private readonly EdiNodeList _Nodes = new EdiNodeList();

		[NonSerialized, XmlIgnore]
		public bool IsFixedLength;

		[NonSerialized]
		private IDataObject _NullObject;

		[NonSerialized]
		private IMetaObject _Parent;

		public EdiNodeMeta()
		{
			Nodes.Parent = this;
		}

		public EdiNodeMeta(TextReader reader)
		{
		}

		public bool HasElementsWithDefaultValues => false;

		public int Level
		{
			get
			{
				// Counts enclosing EdiNodeMeta parents; a file meta parent counts as the root, so
				// its direct nodes are at level 0.
				if (Parent is EdiNodeMeta parent && parent != null && !(parent is EdiFileMeta))
				{
					return parent.Level + 1;
				}

				return 0;
			}
		}

		[XmlArrayItem(typeof(EdiSegmentRef))]
		[XmlArrayItem(typeof(EdiCompositeElementRef))]
		[XmlArrayItem(typeof(EdiGroup))]
		[XmlArrayItem(typeof(EdiElementRef))]
		public virtual EdiNodeList Nodes => _Nodes;

		[XmlAttribute]
		public bool IsRequired { get; set; }

		[XmlIgnore]
		public EdiNodeMetaList Children => Nodes.Children;

		[XmlIgnore]
		public EdiNodeMetaList Referenced => Nodes.Referenced;

		[XmlIgnore]
		public EdiElementRefList Elements => Nodes.Elements;

		IMetaObjectList IMetaObject.Children => Children;

		IMetaElementList IMetaObject.Elements => Elements;

		IMetaObjectList IMetaObject.Referenced => Referenced;

		public int GetElementIndex(string memberName)
		{
			return Elements.IndexOf(memberName);
		}

		public int GetNodeIndex(string memberName)
		{
			return Nodes.IndexOf(memberName);
		}

		public int GetChildIndex(string memberName)
		{
			return Children.IndexOf(memberName);
		}

		public int GetReferencedIndex(string memberName)
		{
			return Referenced.IndexOf(memberName);
		}

		IList ISupportsNodeSequence.Nodes => Nodes;

		/// <summary>
		/// A name found in more than one view is reported by its first match: Element, then Child,
		/// then Referenced.
		/// </summary>
		public MemberType GetMemberType(string memberName)
		{
			if (Elements.IndexOf(memberName) >= 0)
			{
				return MemberType.Element;
			}

			if (Children.IndexOf(memberName) >= 0)
			{
				return MemberType.Child;
			}

			if (Referenced.IndexOf(memberName) >= 0)
			{
				return MemberType.Referenced;
			}

			return MemberType.Invalid;
		}

		/// <summary>
		/// One shared empty data object is built on first use, whereas CreateNew returns a new one
		/// on each call.
		/// </summary>
		public IDataObject NullObject
		{
			get
			{
				if (_NullObject == null)
				{
					_NullObject = new CDataObject(this);
				}

				return _NullObject;
			}
		}

		public IDataObject CreateNew()
		{
			return new CDataObject(this);
		}


		[XmlIgnore]
		public IMetaObject Parent
		{
			get => _Parent;
			set
			{
				_Parent = value;
				_Nodes.Parent = this;
			}
		}


		public IEnumerable<EdiSegmentRef> FindSegments(params string[] names)
		{
			foreach (EdiBase node in Nodes)
			{
				// Matches on DictionaryItemName, not Name; a matching reference is not searched
				// further, while EdiComposite nodes are searched recursively.
				if (node is EdiSegmentRef segment && names.Contains(segment.DictionaryItemName))
				{
					yield return node as EdiSegmentRef;
				}
				else if (node is EdiComposite composite)
				{
					foreach (EdiSegmentRef sub in composite.FindSegments(names))
					{
						yield return sub;
					}
				}
			}
		}

		public void SetElementReadOnly(string segmentName, params int[] elementIndexes)
		{
			// Only the first segment found is changed; indexes at or beyond its node count are
			// skipped, and each node at a given index must be an EdiElementRef or the cast throws.
			EdiSegmentRef[] segments = FindSegments(segmentName).ToArray();
			if (segments.Length < 1)
			{
				return;
			}

			EdiNodeList nodes = segments[0].Nodes;


			foreach (int index in elementIndexes)
			{
				if (nodes.Count > index)
				{
					((EdiElementRef)nodes[index]).CanWrite = false;
				}
			}
		}

		public IEnumerable<EdiSegmentRef> SegmentsDeep =>
			GetNodes(typeof(EdiSegmentRef)).Cast<EdiSegmentRef>().Select(segment => segment);

		public IEnumerable<EdiBase> GetNodes(
			Type type,
			bool recursive = true,
			int depth = 0,
			Dictionary<string, EdiBase> running = null)
		{
			// As this is an iterator, nothing runs, including adding this node's name to the path,
			// until enumeration starts.
			if (running == null)
			{
				running = new Dictionary<string, EdiBase>();
			}

			running.Add(Name, this);

			foreach (EdiBase node in Nodes)
			{
				// Matches the exact type only, so subclasses are not returned, and a matching node
				// is not descended into.
				if (node.GetType() == type)
				{
					yield return node;
				}
				else if (node is EdiNodeMeta meta && recursive)
				{
					// Once depth passes 20, nested metas are skipped; a nested name already on the
					// current path ends the scan of this level. Each branch gets its own copy of
					// the path, so sibling subtrees do not see each other's names.
					if (depth > 20)
					{
						continue;
					}

					if (running.ContainsKey(node.Name))
					{
						break;
					}

					var sub = new Dictionary<string, EdiBase>();
					sub = new Dictionary<string, EdiBase>(running);
					foreach (EdiBase subNode in meta.GetNodes(type, true, depth + 1, sub))
					{
						yield return subNode;
					}
				}
			}
		}

		public override void Serialize(TextWriter writer, int level)
		{
			var values = new List<object>
			{
				ID,
				Name
			};

			var sb = new System.Text.StringBuilder();
			sb.Append(values.ToDelimitedString("|"));
			writer.WriteLine(sb.ToString());

			foreach (EdiBase node in Nodes)
			{
				node.Serialize(writer, level + 1);
			}
		}

		public int GetSegmentCount(CDataObject data, Func<IDataObject, bool> condition)
		{
			return GetSegmentData(data).Count(condition);
		}

		public IEnumerable<IDataObject> GetSegmentData(IDataObject data)
		{
			// The nodes come from the data object's own meta, not from this instance, and each
			// must be an EdiNodeMeta for the foreach cast.
			var compositeNodeMeta = (EdiComposite)data.Meta;

			foreach (EdiNodeMeta node in compositeNodeMeta.Nodes)
			{
				if (node is EdiSegmentRef)
				{
					// Repeating segments yield every child instance, and a single one yields only
					// when present; composites are walked the same way, recursing into each
					// instance.
					if (node.IsCollection)
					{
						foreach (IDataObject childSegment in data.GetChild(node.IndexInOwnCollection))
						{
							yield return childSegment;
						}
					}
					else if (!data.IsReferencedNull(node.IndexInOwnCollection))
					{
						yield return data.GetReferenced(node.IndexInOwnCollection);
					}
				}
				else if (node is EdiComposite composite)
				{
					if (node.IsCollection)
					{
						foreach (var child in data.GetChild(node.IndexInOwnCollection).Cast<IDataObject>()
							.SelectMany(child => composite.GetSegmentData(child)))
						{
							yield return child;
						}
					}
					else if (!data.IsReferencedNull(node.IndexInOwnCollection))
					{
						foreach (IDataObject referenced in composite.GetSegmentData(
							data.GetReferenced(node.IndexInOwnCollection)))
						{
							yield return referenced;
						}
					}
				}
			}
		}
	}
}
