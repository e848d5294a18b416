/*
 * Maps a field from a source path to a destination path, both dotted strings whose first segment
 * names an action. Validate must run before Verify: it builds StartPath and EndPath from the
 * strings against the interpreters' contexts. Verify then checks those paths, singleton use, type
 * conversion and any dynamic map, and reports to the verifier. Maps compare and hash by
 * destination path. The rename methods rewrite only the first path segment, and the Change methods
 * apply them to copies.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	[Serializable]
	[DebuggerDisplay("{GetType().Name} {Start}->{End}")]
	public class FlowDocumentItemMap : FlowDocumentItemConnector
	{
		[NonSerialized]
		[XmlIgnore]
		internal PushdownElement ContextOrSingleton;
		/// <summary>
		/// Runtime-only path objects filled by Validate and excluded from binary and XML
		/// serialization, so they stay null on a deserialized map until Validate runs.
		/// </summary>
		[NonSerialized]
		[XmlIgnore]
		internal ObjectPath EndPath;
		[NonSerialized]
		[XmlIgnore]
		internal ObjectPath StartPath;

		public FlowDocumentItemMap()
		{
		}

		public FlowDocumentItemMap(FlowDocumentItemMap map)
		{
			Start = map.Start;
			End = map.End;
			MapLinkType = map.MapLinkType;
			MapValueType = map.MapValueType;
			TransformFunctionName = map.TransformFunctionName;
		}

		internal FlowDocumentItemMap(DirectFieldMapper mapper)
		{
			Start = mapper.SourceFieldPath;
			End = mapper.DestinationFieldPath;
			TransformFunctionName = mapper.TransformFunctionName;
		}

		public FlowDocumentItemMap(string sourcePath, string destinationPath, MapType mapType = MapType.Data)
		{
			Start = sourcePath;
			End = destinationPath;
			MapLinkType = mapType;
		}

		public string Start { get; set; }

		public string End { get; set; }

		internal string TopStartNode
		{
			get
			{
				// For "Orders.Lines.Amount" this gives "Orders"; a path with no dot is returned
				// whole.
				return Start.Split(new char[]
				{
					'.'
				})[0];
			}
		}

		internal string TopEndNode
		{
			get
			{
				return End.Split(new char[]
				{
					'.'
				})[0];
			}
		}

		public string TransformFunctionName { get; set; }

		public MapValueType MapValueType { get; set; }

		public MapType MapLinkType { get; set; }

		public bool ShouldSerializeMapLinkType()
		{
			// Leaves the default enum value out of the XML; on reading, a missing element leaves
			// that same default.
			return MapLinkType != default(MapType);
		}

		public bool ShouldSerializeMapValueType()
		{
			return MapValueType != default(MapValueType);
		}

		public DynamicMapProperties DynamicMapProperties { get; set; }

		public bool HasDynamicMap
		{
			get
			{
				return DynamicMapProperties != null;
			}
		}

		internal void Validate(NetInterpreter source, NetInterpreter destination)
		{
			StartPath = new ObjectPath(Start);
			StartPath.Validate(source.Context);
			EndPath = new ObjectPath(End);
			EndPath.Validate(destination.Context);
		}

		/// <summary>
		/// Two maps of the same runtime type with a non-empty End are equal when their End paths
		/// match, whatever their Start. With an empty End, only the same instance is equal.
		/// GetHashCode follows the same rule, so a set of maps keeps one entry per destination
		/// path.
		/// </summary>
		public override bool Equals(object obj)
		{
			var map = obj as FlowDocumentItemMap;
			if (map == null)
			{
				return false;
			}

			if (obj.GetType() != GetType())
			{
				return false;
			}

			if (!String.IsNullOrEmpty(End))
			{
				return End == map.End;
			}

			return base.Equals(obj);
		}

		internal void Verify(DataflowVerifier verifier)
		{
			// The two path checks return early because later checks read DataType from both paths;
			// each remaining check can add its own message.
			if (!StartPath.IsValid(verifier.SourceMeta))
			{
				verifier.AddMessage(ToString(), string.Format(Localizable.Messages.SourcePathP0IsInvalid.Text, Start), MessageType.Error);
				return;
			}
			if (!EndPath.IsValid(verifier.DocumentContext.DestinationMeta))
			{
				verifier.AddMessage(ToString(), string.Format(Localizable.Messages.DestinationPathP0IsInvalid.Text, End), MessageType.Error);
				return;
			}
			// Looks up the action named by the first Start segment; mapping a child path such as
			// "Orders.Amount" out of a singleton action is reported as an error.
			if (StartPath.HasChild && verifier.Document.Actions[TopStartNode].IsSingleton)
			{
				verifier.AddError(ToString(), string.Format(Localizable.Messages.CollectionElementP0CannotBeMappedFromSingleton.Text, Start));
			}
			if (!ValueConverter.IsConversionAllowed(StartPath.DataType, EndPath.DataType))
			{
				verifier.AddMessage(ToString(), string.Format(Localizable.Messages.ErrorInMap_ConversionFromP0ToP1IsNotAllowed.Text, StartPath.DataType, EndPath.DataType), MessageType.Error);
			}
			if (HasDynamicMap)
			{
				DynamicMapProperties.Verify(verifier);
			}
		}

		public override int GetHashCode()
		{
			if (!String.IsNullOrEmpty(End))
			{
				return End.GetHashCode();
			}

			return base.GetHashCode();
		}

		public override string ToString()
		{
			return $"{Start} > {End}";
		}

		/// <summary>
		/// Keeps everything from the first dot onward: Start "Orders.Amount" renamed to "Sales"
		/// becomes "Sales.Amount", and a bare "Orders" becomes "Sales".
		/// </summary>
		internal void SourceRenamed(string newName)
		{
			var index = Start.IndexOf('.');
			if (index < 0)
			{
				Start = newName;
				return;
			}

			Start = $"{newName}{Start.Substring(index)}";
		}

		internal void DestinationRenamed(string newName)
		{
			var index = End.IndexOf('.');
			if (index < 0)
			{
				End = newName;
				return;
			}

			End = $"{newName}{End.Substring(index)}";
		}

		/// <summary>
		/// Renames act on a copy and leave this map unchanged. The copy carries Start, End,
		/// MapLinkType, MapValueType and TransformFunctionName, but not DynamicMapProperties, and
		/// it gets a new UniqueId.
		/// </summary>
		public FlowDocumentItemMap ChangeActions(string startNewName, string endNewName)
		{
			var map = new FlowDocumentItemMap(this);
			map.SourceRenamed(startNewName);
			map.DestinationRenamed(endNewName);
			return map;
		}

		public FlowDocumentItemMap ChangeSourceAction(string startNewName)
		{
			var map = new FlowDocumentItemMap(this);
			map.SourceRenamed(startNewName);
			return map;
		}

		public FlowDocumentItemMap ChangeDestinationAction(string endNewName)
		{
			var map = new FlowDocumentItemMap(this);
			map.DestinationRenamed(endNewName);
			return map;
		}
	}
}
