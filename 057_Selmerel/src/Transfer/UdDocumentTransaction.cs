/*
 * Undo and redo record for one edit of a UdDocument. Each constructor fills the members of a
 * Before item and a Current item that fit the action it records. These members include a field,
 * layout, options, key region properties, name, path, index or export setting. ToggleForUndo turns
 * the transaction into its inverse: add and delete actions trade types and keep their items, while
 * the listed edit actions swap Before and Current. BuildText returns display text and prefers the
 * stored description.
 */
using System.ComponentModel;

using Selmerel.Core;
using static Selmerel.Localization.Localizable;


namespace Selmerel.Transfer {
	public class UdDocumentTransaction : DocumentTransactionBase
	{
        /// <summary>
        /// Before and Current start as empty items, so each constructor sets only what its action
        /// needs and the other members keep their defaults.
        /// </summary>
        public UdTransactionItem Before = new UdTransactionItem();

        public UdTransactionItem Current = new UdTransactionItem();

		public bool IsReferenced;

		/// <summary>
		/// It is readonly, so the parameterless constructor leaves it null permanently.
		/// </summary>
		public readonly UdDocument Document;

		public bool SuppressTreeRefresh;
		
		public bool DeleteTempFile;

        public UdDocumentTransaction() { }

        public UdDocumentTransaction(UdDocument document)
		{
			Document = document;
		}

        public UdDocumentTransaction(UdDocument document, string description, UdActionType actionType, string layoutPath, 
			ReportLayoutField field, ReportLayoutField fieldBefore = null) : this(document)
        {
	        Description = description;
	        ActionType = actionType;
			Current.Field = field;
			Before.Field = fieldBefore;
			// Both items share the layout path and differ only in their field. fieldBefore
			// defaults to null.
			Current.Path = Before.Path = layoutPath;
		}

        public UdDocumentTransaction(UdDocument document, string description, UdActionType actionType, string layoutPath, 
			ReportLayout layout, ReportLayout layoutBefore = null) : this(document)
        {
	        Description = description;
	        ActionType = actionType;
	        Current.Layout = layout;
            Before.Layout = layoutBefore;
            Current.Path = Before.Path = layoutPath;
		}

        public UdDocumentTransaction(UdDocument document, string description, UdActionType actionType, ReportOptions options, 
			ReportOptions optionsBefore = null) : this(document)
        {
	        Description = description;
	        ActionType = actionType;
	        Current.Options = options;
            Before.Options = optionsBefore;
		}

        public UdDocumentTransaction(UdDocument document, string description, UdActionType actionType, string path, 
	        KeyRegionProperties current, KeyRegionProperties before) : this(document)
        {
	        Description = description;
	        ActionType = actionType;
            Current.Path = Before.Path = path;
            Current.Properties = current;
            Before.Properties = before;
		}

        public UdDocumentTransaction(UdDocument document, string description, UdActionType actionType, string container, 
			string name, string nameBefore) : this(document)
        {
	        Description = description;
	        ActionType = actionType;
            Current.Path = Before.Path = container;
            Current.Name = name;
            Before.Name = nameBefore;
		}

        /// <summary>
        /// Unlike the container overloads, this one records a separate path for each side, so a
        /// swapping undo exchanges the old and new paths.
        /// </summary>
        public UdDocumentTransaction(UdDocument document, string description, UdActionType actionType, string currentPath, 
			string pathbefore) : this(document)
        {
	        Description = description;
	        ActionType = actionType;
            Current.Path = currentPath;
            Before.Path = pathbefore;
		}

        /// <summary>
        /// Stores the old and new positions within one container. For MoveRegion and MoveField an
        /// undo swaps them back.
        /// </summary>
        public UdDocumentTransaction(UdDocument document, string description, UdActionType actionType, string container, 
			int index, int indexBefore) : this(document)
        {
            Description = description;
            ActionType = actionType;
            Current.Index = index;
            Before.Index = indexBefore;
            Current.Path = Before.Path = container;
		}

        /// <summary>
        /// Here the before setting comes first, unlike the other overloads, where the current value
        /// comes first.
        /// </summary>
        public UdDocumentTransaction(UdDocument document, string description, UdActionType actionType, 
			FlowDocumentItemAction before, FlowDocumentItemAction current) : this(document)
        {
            Description = description;
            ActionType = actionType;
            Before.ExportSetting = before;
            Current.ExportSetting = current;
		}

        public UdActionType ActionType { get; set; }

        /// <summary>
        /// Calling it twice restores the original state. An AddField transaction becomes
        /// DeleteField with the same items. A Rename from old to new becomes one whose Current
        /// holds old. Action types not listed are left unchanged.
        /// </summary>
        public override void ToggleForUndo()
		{
			switch (ActionType)
			{
				case UdActionType.AddField:
					ActionType = UdActionType.DeleteField;
					break;
				case UdActionType.DeleteField:
					ActionType = UdActionType.AddField;
					break;

				case UdActionType.AddRegion:
					ActionType = UdActionType.DeleteRegion;
					break;
				case UdActionType.DeleteRegion:
					ActionType = UdActionType.AddRegion;
					break;

				case UdActionType.AddExportSetting:
					ActionType = UdActionType.DeleteExportSetting;
					break;
				case UdActionType.DeleteExportSetting:
					ActionType = UdActionType.AddExportSetting;
					break;
				
				case UdActionType.EditField:
				case UdActionType.EditRegion:
				case UdActionType.Rename:
				case UdActionType.CompositeRename:
				case UdActionType.RegionPropChange:
				case UdActionType.MoveRegion:
				case UdActionType.MoveField:
				case UdActionType.ChangeOptions:
				case UdActionType.EditExportSetting:
				case UdActionType.LinePatternTextChanged:
				case UdActionType.LinePatternPropertiesChanged:
				case UdActionType.LinePatternAdded:
				case UdActionType.LinePatternRemoved:
				case UdActionType.AutoCreateReportModel:
				case UdActionType.Sort:
					var beforeSwap = Before;
					var currentSwap = Current;
					Current = beforeSwap;
					Before = currentSwap;
					break;
			}
		}

		/// <summary>
		/// An empty description falls back to the action type's description combined with the
		/// current item's description, such as a field name.
		/// </summary>
		public override string BuildText()
		{
			if (!string.IsNullOrEmpty(Description))
				return Description;

			return string.Format(Strings.ActionTypeP0_NameP1, ActionType.GetDescription(ActionType), Current.BuildDescription());
		}
	}

    /// <summary>
    /// Holds information for generating undo and redo text
    /// </summary>
    public class UdTransactionItem
    {
        /// <summary>
        /// Member field
        /// </summary>
		public ReportLayoutField Field;
        
        /// <summary>
        /// Member Layout
        /// </summary>
		public ReportLayout Layout;

        /// <summary>
        /// Member path
        /// </summary>
		public string Path;

        /// <summary>
        /// Report Options
        /// </summary>
        public ReportOptions Options;
        public Selmerel.Transfer.DataprepDocument Dataprep;

        /// <summary>
        /// Region keys properties
        /// </summary>
        public KeyRegionProperties Properties;

        /// <summary>
        /// name of object
        /// </summary>
        public string Name;

		/// <summary>
		/// Index of the object (e.g field)
		/// </summary>
		public int Index;

		/// <summary>
		/// Export setting
		/// </summary>
		public FlowDocumentItemAction ExportSetting;

		/// <summary>
		/// Type of report object
		/// </summary>
		public MemberType MemberType;

		/// <summary>
		/// Convert this item to a string
		/// </summary>
		/// <returns></returns>
		public string BuildDescription()
        {
			// Members are checked in a fixed order and the first one set wins: field, layout,
			// non-empty name, key region properties, then export setting. When none is set, the
			// text is "Options".
			if (Field != null)
				return Field.Name;

			if (Layout != null)
				return Layout.Name;
			
			if (!string.IsNullOrEmpty(Name))
				return Name;
			
			if (Properties != null)
				return "Pattern Change";
			
			if (ExportSetting != null)
				return ExportSetting.Name;
			
			return "Options";  
        }
	}
}
