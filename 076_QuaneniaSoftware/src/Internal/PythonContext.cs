using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python;
using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;
using QuaneniaSoftware.Text.Languages.Python.Resolution.Implementation;
using QuaneniaSoftware.Text.Parsing;
using System;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents the context of text where services can operate.
	/// </summary>
	internal class PythonContext : IPythonContext
	{
		private IAstNode containingAstNode;
		private int? argumentIndex;
		private TextSnapshotOffset? argumentListSnapshotOffset;
		private TextSnapshotOffset? argumentSnapshotOffset;
		private TextSnapshotRange? initializationSnapshotRange;
		private PythonContextKind kind;
		private IPythonContextLocation location;
		private IProject project;
		private TextSnapshotOffset snapshotOffset;
		private Expression targetExpression;
		private TextSnapshotOffset? targetSnapshotOffset;

		/// <summary>
		/// Initializes a new instance of the <see cref="PythonContext" /> class.
		/// </summary>
		public PythonContext(TextSnapshotOffset snapshotOffset, PythonContextKind kind)
		{
			// A deleted offset is rejected because every context is anchored to a live position in
			// a snapshot.
			if (snapshotOffset.IsDeleted)
				throw new ArgumentNullException("snapshotOffset");

			this.SnapshotOffset = snapshotOffset;
			this.Kind = kind;
		}

		/// <summary>
		/// Gets the index of the argument for which the context is active, if any.
		/// </summary>
		public int? ArgumentIndex
		{
			get { return this.argumentIndex; }
			internal set { this.argumentIndex = value; }
		}

		/// <summary>
		/// Gets the <see cref="TextSnapshotOffset" /> of the start of the argument list around the target.
		/// </summary>
		public TextSnapshotOffset? ArgumentListSnapshotOffset
		{
			get { return this.argumentListSnapshotOffset; }
			internal set { this.argumentListSnapshotOffset = value; }
		}

		/// <summary>
		/// Gets the <see cref="TextSnapshotOffset" /> of the start of the argument for which the context is active, if any.
		/// </summary>
		public TextSnapshotOffset? ArgumentSnapshotOffset
		{
			get { return this.argumentSnapshotOffset; }
			internal set { this.argumentSnapshotOffset = value; }
		}

		/// <summary>
		/// Gets or sets the containing <see cref="IAstNode" /> of the context.
		/// </summary>
		public IAstNode ContainingAstNode
		{
			get { return this.containingAstNode; }
			internal set { this.containingAstNode = value; }
		}

		/// <summary>
		/// Determines whether the specified <see cref="Object" />, is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="Object" /> to compare with this instance.</param>
		/// <returns>
		/// <c>true</c> if the specified <see cref="Object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// Equality compares only the initialization range, so contexts at different offsets or
			// kinds can still be equal.
			PythonContext context = obj as PythonContext;
			if (context == null)
				return false;

			if (this.InitializationSnapshotRange != context.InitializationSnapshotRange)
				return false;

			return true;
		}
		
		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
		/// </returns>
		public override int GetHashCode()
		{
			// The hash uses the initialization range, which Equals compares, so equal contexts hash alike.
			return this.InitializationSnapshotRange.GetHashCode();
		}

		/// <summary>
		/// Gets or sets the <see cref="TextSnapshotRange" /> of the initialization of a declared variable, if the context is within such an initialization.
		/// </summary>
		public TextSnapshotRange? InitializationSnapshotRange
		{
			get { return this.initializationSnapshotRange; }
			internal set { this.initializationSnapshotRange = value; }
		}

		/// <summary>
		/// Gets the <see cref="PythonContextKind" />.
		/// </summary>
		public PythonContextKind Kind
		{
			get { return this.kind; }
			private set { this.kind = value; }
		}

		/// <summary>
		/// Gets the <see cref="IPythonContextLocation" /> further narrowing the type of the context.
		/// </summary>
		public IPythonContextLocation Location
		{
			get { return this.location; }
			internal set { this.location = value; }
		}

		/// <summary>
		/// Gets the <see cref="IProject" /> that contains the context.
		/// </summary>
		public IProject Project
		{
			get { return this.project; }
			internal set { this.project = value; }
		}
		
		/// <summary>
		/// Resolves the items within the context.
		/// </summary>
		public IResolverResultSet Resolve()
		{
			// Without a project or resolver there is nothing to resolve against, so null is
			// returned rather than an empty result.
			if (this.Project == null)
				return null;
			
			IResolver resolver = this.Project.Resolver;
			if (resolver != null)
			{
				// The context passes itself so the resolver can use its location and containing
				// node; the module path is null when the snapshot has no document.
				ResolverRequest request = new ResolverRequest(this.TargetExpression)
				{
					Context = this,
					SourceModulePath = this.SnapshotOffset.Snapshot?.Document?.FileName,
				};
				
				return resolver.Resolve(request);
			}
			return null;
		}

		/// <summary>
		/// Gets the <see cref="TextSnapshotOffset" />.
		/// </summary>
		public TextSnapshotOffset SnapshotOffset
		{
			get { return this.snapshotOffset; }
			private set { this.snapshotOffset = value; }
		}

		/// <summary>
		/// Gets or sets the target expression within the context.
		/// </summary>
		public Expression TargetExpression
		{
			get { return this.targetExpression; }
			internal set { this.targetExpression = value; }
		}

		IAstNode IPythonContext.TargetExpression => this.TargetExpression;

		/// <summary>
		/// Gets the <see cref="TextSnapshotOffset" /> of the start of the expression around the target.
		/// </summary>
		public TextSnapshotOffset? TargetSnapshotOffset
		{
			get { return this.targetSnapshotOffset; }
			internal set { this.targetSnapshotOffset = value; }
		}
	}
}
