/*
 * Shared string constants for analytics code: keys for file kinds and content kinds, a display
 * label, an infinity symbol, and fixed install paths for the R script runner and the Python
 * interpreter.
 */
namespace Selmerel.Transfer;

public class AnalyticsConstants
{
    public const string Infinity = "∞";

    public const string HtmlFile = "HTMLFile";
    public const string ModelFile = "ModelFile";

    public const string Html = "Html";
    public const string Model = "Model";

    public const string LorlaviaCopy = "LorlaviaCopy";

    public const string CorrelationMatrix = "Correlation Matrix";

    public const string RExecutableLocation = @"C:\Program Files\Selmerel Software\Softwares\R 4.0.2\bin\RScript.exe";
    public const string PythonExecutableLocation = @"C:\Program Files\Selmerel Software\Softwares\Python311\python.exe";
}
