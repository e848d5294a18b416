using Selmerel.Core;
using Selmerel.IDE;
using System;
using QuaneniaSoftware.UIStudio.Bar;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Provides building and maintenance of the <see cref="ToolBar"/> in the <see cref="SortOrderControl"/>.
	/// </summary>
	public class SortOrderToolbarBuilder : ToolBarBuilderBase
	{
		#region Private Members

		private readonly SortOrderControl _Control;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SortOrderToolbarBuilder"/> class.
		/// </summary>
		/// <param name="control">The control.</param>
		public SortOrderToolbarBuilder(SortOrderControl control) : base()
		{
			_Control = control;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Creates one command of the given type through its parameterless constructor and binds it
		/// to this builder's control; the type must derive from SortOrderCommandBase or the cast
		/// throws.
		/// </summary>
		private BarCommandLink CreateSortOrderLink(Type commandClass)
		{
			SortOrderCommandBase command = (SortOrderCommandBase)Activator.CreateInstance(commandClass);
			command.ContextControl = _Control;

			return MakePopupMenuLink(command);
		}

		#endregion
		#region Public Methods

		/// <summary>
		/// Fills the item toolbar with the add and remove commands, in that order, which is the
		/// order they appear.
		/// </summary>
		public void BuildItemToolbar(ToolBar toolBar)
		{
			toolBar.CommandLinks.Add(CreateSortOrderLink(typeof(SortOrderCommandAddSort)));
			toolBar.CommandLinks.Add(CreateSortOrderLink(typeof(SortOrderCommandRemoveSort)));
		}

		/// <summary>
		/// The popup menu gets only the remove command, so adding a sort is offered from the
		/// toolbar alone.
		/// </summary>
		public void BuildFilterListPopupMenu(BarCommandLinkCollection commandLinks)
		{
			commandLinks.Add(CreateSortOrderLink(typeof(SortOrderCommandRemoveSort)));
		}
		#endregion
	}
}
