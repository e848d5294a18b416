/*
 * Holds a source file path as an expression, either parsed or built from a known string, with a
 * file type set by callers. Visiting hands the whole object to the visitor without visiting the
 * path expression.
 */
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.Parsers.Atl
{
    public class AtlFilePath : AtlBase
    {
        public AtlFilePath()
        {
        }

        public AtlFilePath(AtlExpression path)
        {
            Path = path;
        }
        public AtlFilePath(string path)
        {
            Path = new AtlExpression(path);
        }

        public AtlExpression Path { get; }

        public FileType FileType { get; set; }

        public override void Accept(AtlVisitor visitor)
        {
            visitor.SourceFilePath(this);
        }
    }
}
