namespace QuaneniaSoftware.Text.Languages.Python.Implementation {
	
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Implementation;
	using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
	using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining.Implementation;

	/// <summary>
	/// An <see cref="IOutliner"/> for Python.
	/// </summary>
	public class PythonOutliner : IOutliner {

		/// <summary>
		/// Gets the <see cref="IOutliningSource"/> for the given snapshot.
		/// </summary>
		/// <param name="snapshot">The snapshot for which the <see cref="IOutliningSource"/> will be returned.</param>
		/// <returns>The requested <see cref="IOutliningSource"/>.</returns>
		public IOutliningSource GetOutliningSource(ITextSnapshot snapshot) {
			if (snapshot != null) {
				ICodeDocument codeDocument = snapshot.Document as ICodeDocument;
				if (codeDocument != null) {
					IPythonParseData parseData = codeDocument.ParseData as IPythonParseData;
					if (parseData != null) {
						// The source is built against the snapshot that was parsed, then
						// translated to the requested one, so regions stay correct after edits
						// made since parsing.
						var serverOutliningSource = new PythonOutliningSource(parseData.Snapshot);
						serverOutliningSource.AddNodesFromParseData(parseData);
						serverOutliningSource.TranslateTo(snapshot);
						return serverOutliningSource;
					}
				}
			}

			// Null when there is no code document or no parse data yet.
			return null;
		}

		/// <summary>
		/// Gets a value indicating when outlining should automatically be updated.
		/// </summary>
		/// <value>The <see cref="AutomaticOutliningUpdateTrigger"/> enumerated value.</value>
		public AutomaticOutliningUpdateTrigger UpdateTrigger { get { return AutomaticOutliningUpdateTrigger.ParseDataChanged; } }
	}

}
