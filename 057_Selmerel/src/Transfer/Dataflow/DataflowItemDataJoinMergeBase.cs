/*
 * Shared base for key-based join and merge transformations with two inputs: the left input at
 * position 0 and the right at position 1. It holds the key pairs and the per-side sort flags, and
 * turns key names into layout indexes and comparers for the runtime. Verification checks the
 * number of inputs and the keys, and, unless both inputs are sorted in place, checks for a
 * left/right deadlock. LeftAnchor and RightAnchor are left for derived classes to fill.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
	public abstract class DataflowItemDataJoinMergeBase :
		DataflowItemDataRecordTransformation, ICanControlSortOptimization, INeedsInplaceSorting,
		IRequiresOrderedInput
	{
		/// <summary>
		/// Source objects that the left and right keys come from; derived classes set them during
		/// map grouping, and they are null until then.
		/// </summary>
		internal ObjectPath LeftAnchor;
		internal ObjectPath RightAnchor;

		public virtual JoinMergeKeyList JoinKeys { get; } = new();
		public abstract string TransformationType { get; }

		public override bool IsBlocking => false;
		/// <summary>
		/// Exposes the two sort flags as an array in left, right order. The setter reads elements 0
		/// and 1, so it needs at least two.
		/// </summary>
		public bool[] PerformInplaceSort
		{
			get => new[] {SortLeftInput, SortRightInput};
			set
			{
				SortLeftInput = value[0];
				SortRightInput = value[1];
			}
		}

		public DataflowItemDataJoinMergeBase()
		{
			// The layout is named after the action at construction time.
			Layout = new RecordLayout();
			Layout.Name = Name;
		}

		/// <summary>
		/// Builds a fresh array on every read, with each key validated against the outbound meta.
		/// </summary>
		internal ObjectPath[] LeftKeyPaths
		{
			get
			{
				var leftKeys = new ObjectPath[JoinKeys.Count];

				for (var i = 0; i < JoinKeys.Count; i++)
				{
					var key = new ObjectPath(JoinKeys[i].LeftKey);
					key.Validate(OutboundMeta, OutboundMeta.Name);
					leftKeys[i] = key;
				}

				return leftKeys;
			}
		}

		internal ObjectPath[] RightKeyPaths
		{
			get
			{
				var rightKeys = new ObjectPath[JoinKeys.Count];

				for (var i = 0; i < JoinKeys.Count; i++)
				{
					var key = new ObjectPath(JoinKeys[i].RightKey);
					key.Validate(OutboundMeta, OutboundMeta.Name);
					rightKeys[i] = key;
				}

				return rightKeys;
			}
		}

		public bool IsCaseSensitive { get; set; }

		protected override ContextType VerificationContextType => ContextType.PrimaryLayout;

		public virtual bool SortLeftInput { get; set; }

		public virtual bool SortRightInput { get; set; }
		
		public override bool CanAddElement(string objectPath) => true;

		public override void ActionModified(DesignerContext context)
		{
			base.ActionModified(context);
			// Walks backwards so RemoveAt does not shift keys not yet visited. Drops any key whose
			// left or right name no longer resolves in the layout.
			for (var i = JoinKeys.Count - 1; i >= 0; i--)
			{
				var jk = JoinKeys[i];
				if (!ObjectPath.IsValidWithDefault(jk.LeftKey, Layout) || !ObjectPath.IsValidWithDefault(jk.RightKey, Layout))
				{
					JoinKeys.RemoveAt(i);
				}
			}
		}

		public override MetaUsage GetPathUsage(ObjectPath path) => GetMultiInputSingleOutputPathUsage(path, "Output");

		/// <summary>
		/// Index 0 selects the left key indexes; any other value selects the right.
		/// </summary>
		public int[] GetKeyFieldIndexes(int index = 0)
		{
			if (index == 0)
			{
				return GetLeftKeyIndexes();
			}
			return GetRightKeyIndexes();
		}

		/// <summary>
		/// Maps each left key name to its position in the layout elements, in key order, and throws
		/// TransferException if a name is missing.
		/// </summary>
		internal int[] GetLeftKeyIndexes()
		{
			var keyIndexes = new int[JoinKeys.Count];
			{
				for (var i = 0; i < JoinKeys.Count; i++)
				{
					keyIndexes[i] = Layout.Meta.Elements.IndexOf(JoinKeys[i].LeftKey);
					if (keyIndexes[i] < 0)
					{
						throw new TransferException($"{Name}: Left key {JoinKeys[i].LeftKey} not found in layout.");
					}
				}
				return keyIndexes;
			}
		}

		internal int[] GetRightKeyIndexes()
		{
			var keyIndexes = new int[JoinKeys.Count];
			{
				for (var i = 0; i < JoinKeys.Count; i++)
				{
					keyIndexes[i] = Layout.Meta.Elements.IndexOf(JoinKeys[i].RightKey);
					if (keyIndexes[i] < 0)
					{
						throw new TransferException($"{Name}: Right key {JoinKeys[i].RightKey} not found in layout.");
					}
				}
				return keyIndexes;
			}
		}

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			var context = verifier.Document.GetDesignerContext(name);
			var dataflowVerifier = (DataflowVerifier) verifier;

			// An unscoped join needs exactly two source actions and stops if it has a different
			// number. A scoped one needs exactly one, but a wrong count is only reported and
			// verification goes on.
			var sources = dataflowVerifier.GetDependsOnSetActions(name);
			// Scoped join and merge dependency is ensured so no need of any checks
			if (sources.Length != 2 && !dataflowVerifier.IsScopedTransformation(Name))
			{
				verifier.AddMessage(name, $"{TransformationType} must be linked to two transformations. This join is linked to <{sources.Length}> transformations. ", MessageType.Error);
				return;
			}
			else if (sources.Length != 1 && dataflowVerifier.IsScopedTransformation(Name))
			{
				verifier.AddMessage(DisplayName, string.Format(Localizable.Messages.ScopedP0TransformationP1CanOnlyBeDependentOnNodesFromASingleActionOrItsScopedDependents.Text, TransformationType, DisplayName), MessageType.Error);
			}

			if (!VerifyKeys(verifier)) return;

			// With both inputs sorted in place no deadlock check is needed; tree joins skip it as
			// well.
			if (SortLeftInput && SortRightInput)
			{
				// both inputs are sorted 
				return;
			}

			if (this is DataflowItemDataTreeJoin)
				return;

			// if right input is not sorted, there might be a deadlock so we'll need to chceck all paths to ensure one of the 
			// sources precedes the other source. if one or both inputs are sorted, then there is no threat for deadlocks
			
			// hack for SortRight verification
			if (!dataflowVerifier.IsScopedTransformation(Name))
			{
				dataflowVerifier.CheckForLeftRightDeadlock(name, TransformationType);
			}
		}

		/// <summary>
		/// Requires at least one key and stops at the first empty name or name missing from the
		/// layout. A data type mismatch only adds an error, and the method still returns true.
		/// </summary>
		private bool VerifyKeys(FlowDocumentVerifier verifier)
		{
			if (JoinKeys.Count == 0)
			{
				verifier.AddMessage(Name, $"{TransformationType} keys must be defined.", MessageType.Error);
				return false;
			}

			var meta = Layout.Meta;
			foreach (var item in JoinKeys)
			{
				if (string.IsNullOrEmpty(item.LeftKey) || string.IsNullOrEmpty(item.RightKey))
				{
					verifier.AddMessage(Name, $"{TransformationType} key is not specified.", MessageType.Error);
					return false;
				}

				// Replaces any cached paths so that later code sees paths built from the current
				// names.
				item.LeftKeyPath = new ObjectPath(item.LeftKey);
				item.RightKeyPath = new ObjectPath(item.RightKey);
				if (!item.LeftKeyPath.IsValid(meta, Name, true))
				{
					verifier.AddMessage(Name, string.Format(Localizable.Messages.SpecifiedP0LeftKeyFieldP1DoesNotExistInTheLayout.Text, TransformationType, item.LeftKey), MessageType.Error);
					return false;
				}

				if (!item.RightKeyPath.IsValid(meta, Name, true))
				{
					verifier.AddMessage(Name, string.Format(Localizable.Messages.SpecifiedP0RightKeyFieldP1DoesNotExistInTheLayout.Text, TransformationType, item.RightKey), MessageType.Error);
					return false;
				}
				
				var leftElement = item.LeftKeyPath.MetaElement;
				var rightElement = item.RightKeyPath.MetaElement;

				if (leftElement.DataType != rightElement?.DataType)
				{
					verifier.AddMessage(Name,
						string.Format(Localizable.Messages.DataTypesForP4KeysP0P1AndP2P3AreNotCompatible.Text,
							item.LeftKeyPath, leftElement.DataType.GetDescription(leftElement.DataType),
							item.RightKeyPath, rightElement.DataType.GetDescription(rightElement.DataType),
							TransformationType), MessageType.Error);
				}
			}

			return true;
		}
		
		/// <summary>
		/// Input must arrive sorted unless both sides are sorted in place here.
		/// </summary>
		public virtual InputOrderType InputOrder =>
			SortLeftInput && SortRightInput ? InputOrderType.None : InputOrderType.Sorted;

		public bool EnableSortOptimization { get; set; }

		/// <summary>
		/// Returns the comparers in left, right order, both honouring IsCaseSensitive. Throws like
		/// the index methods if a key is missing.
		/// </summary>
		public virtual KeyComparer[] GetComparers()
		{
			var leftComparer = KeyComparer.Create(GetLeftKeyIndexes(), IsCaseSensitive);
			var rightComparer = KeyComparer.Create(GetRightKeyIndexes(), IsCaseSensitive);

			return new[] { leftComparer, rightComparer };
		}
	}
}
