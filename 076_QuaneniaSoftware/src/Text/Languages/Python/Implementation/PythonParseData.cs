namespace QuaneniaSoftware.Text.Languages.Python.Implementation {
	/// <summary>
	/// Represents Python parse data.
	/// </summary>
	public class PythonParseData : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.LLParseData, QuaneniaSoftware.Text.Languages.Python.IPythonParseData
	{
	}
}
