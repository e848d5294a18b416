namespace QuaneniaSoftware.Text.Languages.Python.Implementation;

using System.CodeDom.Compiler;
using System.Diagnostics;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Implementation;

/// <summary>
/// Implements <see cref="IExampleTextProvider"/> for Python.
/// </summary>
[GeneratedCode("LanguageDesigner", "14.2.610.0")]
public class PythonExampleTextProvider : IExampleTextProvider
{
	/// <summary>
	/// Gets the example text.
	/// </summary>
	/// <value>The example text.</value>
	public string ExampleText
	{
		[DebuggerHidden]
		[DebuggerStepThrough]
		get
		{
			return CryptoHelper.DecodeResourceString(65528);
		}
	}
}
