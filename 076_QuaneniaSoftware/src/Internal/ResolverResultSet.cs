namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents a set of results when resolving names.
	/// </summary>
	internal class ResolverResultSet : QuaneniaSoftware.Text.Languages.Python.Resolution.IResolverResultSet {
		QuaneniaSoftware.Text.Languages.Python.Resolution.IResolverResultCollection results;

		/// <summary>
		/// Initializes a new instance of the <see cref="ResolverResultSet"/> class.
		/// </summary>
		public ResolverResultSet() {
			// The set starts with an empty list, so Results is never null and ToString can read
			// its count.
			this.Results = new ResolverResultList();
		}

		/// <summary>
		/// Gets a collection of <see cref="IResolverResult"/> objects.
		/// </summary>
		public QuaneniaSoftware.Text.Languages.Python.Resolution.IResolverResultCollection Results {
			 get {
					return results;
			 }
			 private set {
					results = value;
			 }
		}

		/// <summary>
		/// Gets a string representation of the instance.
		/// </summary>
		/// <returns>A string representation of the instance.</returns>
		public override string ToString() {
			// Shows only the result count, for example "(3)" for three results.
			return "(" + Results.Count.ToString() + ")";
		}
	}
}
