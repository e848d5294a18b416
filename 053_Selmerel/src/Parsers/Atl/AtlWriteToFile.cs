/*
 * Shared base for commands that write to a file. It holds the init-only FileInfo and visits it on
 * Accept. Verification first checks the file info, then requires a computed file path, and checks
 * that the directory exists for paths that are not cloud paths. AddAppendKeyword lets subclasses
 * turn their readable text into append wording.
 */
using System.IO;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Parsers.Atl;

public abstract class AtlWriteToFile : AtlWriteCommand
{
	public AtlFileInfo FileInfo { get; init; }
	
	public override void Accept(AtlVisitor visitor)
	{
		FileInfo.Accept(visitor);
	}
	
	protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
	{
		VerifyFileInfo(script, previousCommand, FileInfo);
		
		var filePath = FileInfo.FilePath.ComputedValue;
		// A null computed path throws AtlException instead of adding a script error.
		if (filePath == null) { throw new AtlException("Provided file value is null"); }
		
		// if file path is not a cloud path, then check if the directory exists.
		if (!CloudPath.IsCloudPath(filePath.ToString()!))
		{
			// If the path expression has no range, the error location falls back to
			// EditorTextRange.Empty.
			script.VerifyDirectoryExists(filePath.ToString()!, FileInfo.FilePath?.Expression?.TextRange ?? Selmerel.RulesEngine.EditorTextRange.Empty);
		}
	}
	
	/// <summary>
	/// Takes the builder by ref because it replaces the builder with a new one holding the
	/// rewritten text. String.Replace swaps every occurrence of the write word, not just the first.
	/// It does nothing unless IsAppend is true.
	/// </summary>
	protected void AddAppendKeyword(ref StringBuilder builder)
	{
		if (FileInfo?.IsAppend != true) return;

		string originalKeyword = "WRITE".ToTitleCase();
		string newKeyword = "APPEND".ToTitleCase();

		string modifiedText = builder.ToString().Replace(originalKeyword, newKeyword);
		
		builder = new StringBuilder(modifiedText);
	}
}
