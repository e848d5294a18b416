using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Reflection.Implementation;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents the collection of active <see cref="IModuleDefinition"/> objects available to an <see cref="IProject"/>.
	/// </summary>
	internal class ActiveModuleCollection : KeyedSynchronizedCollection<IModuleDefinition>, QuaneniaSoftware.Text.Languages.Python.Reflection.IActiveModuleCollection{
		int lastLookupIndex = -1;
		private IProject parent;

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="ActiveModuleCollection"/> class.
		/// </summary>
		/// <param name="parent">The parent definition that owns the collection.</param>
		public ActiveModuleCollection(IProject parent)
			: base() {
			if (parent == null) throw new ArgumentNullException(nameof(parent));
			this.parent = parent;
		}

		/// <summary>
		/// Adds a module definition using the specified name and compilation unit.
		/// </summary>
		/// <param name="name">The name by which the module is identified.</param>
		/// <param name="compilationUnit">The <see cref="CompilationUnit"/> representing the module's source code.</param>
		/// <returns>An <see cref="IModuleDefinition"/>.</returns>
		public IModuleDefinition Add(string name, CompilationUnit compilationUnit) {
			if (compilationUnit == null) throw new ArgumentNullException(nameof(compilationUnit));

			// With no resolver, nothing is loaded and null is returned rather than throwing.
			if (this.parent == null) return null;
			if (this.parent.Resolver == null) return null;

			var item = this.parent.Resolver.LoadAndResolveModule(name, compilationUnit, true);
			// A module that fails to load is not added and the caller gets null.
			if (item == null) return null;

			// The add runs under the collection's sync root so the key lookup in OnItemAdding and
			// the removal in OnItemAdded see one consistent state.
			lock (((System.Collections.ICollection)this).SyncRoot) {
				base.Add(item);
			}

			return item;
		}

		/// <summary>
		/// This is an internal method and it is not recommended that you use it.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="item">The object to insert. The value can be <c>null</c> for reference types.</param>
		protected override void OnItemAdded(int index, IModuleDefinition item) {
			// Removes the older entry with the same key found in OnItemAdding, so each key stays
			// in the collection only once.
			if (lastLookupIndex != -1) {
				// The bounds check skips the removal if the stored index no longer points inside
				// the collection.
				if (this.lastLookupIndex < this.Count)
					this.RemoveAt(this.lastLookupIndex);
			}

			// Reset so a later add without a duplicate removes nothing.
			this.lastLookupIndex = -1;

			base.OnItemAdded(index, item);
		}

		/// <summary>
		/// This is an internal method and it is not recommended that you use it.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="item">The object to insert. The value can be <c>null</c> for reference types.</param>
		protected override void OnItemAdding(int index, IModuleDefinition item) {
			if (item == null) throw new ArgumentNullException(nameof(item));

			// Get the index of the item with the same key
			this.lastLookupIndex = this.IndexOf(item.Key);

			// Inserting at or before the old entry pushes it one place later; for example, an old
			// entry at 2 with an insert at 1 moves to 3.
			if ((this.lastLookupIndex != -1) && (index <= this.lastLookupIndex))
				this.lastLookupIndex++;

			base.OnItemAdding(index, item);
		}
	}
}
