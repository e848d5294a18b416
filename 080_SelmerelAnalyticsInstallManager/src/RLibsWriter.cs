/*
 * Copies an embedded resource from the running assembly's Strings folder to a file at the path
 * given on construction.
 */
using System.IO;
using System.Reflection;

public class RLibsWriter
{
	private const string RLibsFolder = "Strings";
	public RLibsWriter(string path)
	{
		LibsPath = path;
    }

    private string LibsPath { get; }

	public void Create(string resourceName)
	{
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream($"Selmerel_Install_Manager.{RLibsFolder}.{resourceName}");
        using var output = System.IO.File.Create(LibsPath);
        using var writer = new BinaryWriter(output);

        // The output file already exists at this point, so a missing resource leaves it empty.
        if (stream is null)
            return;

        var bytes = new byte[stream.Length];
        var doBytes = stream.Read(bytes, 0, (int)stream.Length);
        writer.Write(bytes, 0, doBytes);
	}
}
