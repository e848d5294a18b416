/*
 * A visitor pass with document visiting turned on. It asks each flow document to reset its shared
 * item paths against the project's directory, and reports the document as changed when at least
 * one path was reset.
 */
using Selmerel.Core;
using Selmerel.Versioning;

namespace Selmerel.Transfer;

class SharedItemPathFixer : ProjectVisitor
{
    public SharedItemPathFixer(Project project) : base(project)
    {
        IsVisitDocument = true;
    }

    protected override bool OnDocumentVisit(FlowDocument document, ProjectItemFile projectItem)
    {
        var modifiedCount = document.ResetSharedItemPaths(document.Name, FilePath.GetDirectoryName(Project.Name, true));
        return modifiedCount > 0;
    }
}
