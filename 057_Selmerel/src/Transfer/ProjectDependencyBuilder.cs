/*
 * Collects the flow documents reached from a starting file into a graph keyed by project path. It
 * uses the project visitor with two overrides: folder members already in the graph are skipped,
 * and each loaded document is recorded before the base hooks run.
 */
using Selmerel.Core;
using Selmerel.Versioning;

namespace Selmerel.Transfer;

public class ProjectItemDependency
{
    public ProjectItem Item { get; set; }
    public ProjectItem[] DependsOn { get; set; }
    public ProjectItem[] Dependents { get; set; }
}

public class ProjectItemDependencyGraph
{
    private readonly Project Project;
    /// <summary>
    /// Keys come from Project.GetPath and compare without case under the current culture; Add
    /// throws if the same path is added twice.
    /// </summary>
    public Dictionary<string, ProjectItemDependency> Dependencies { get; set; } = new(StringComparer.CurrentCultureIgnoreCase);

    public ProjectItemDependencyGraph(Project project)
    {
        Project = project;
    }

    public void Clear()
    {
    }

    public void Add(ProjectItem item)
    {
        var newDependency = new ProjectItemDependency();
        newDependency.Item = item;
        Dependencies.Add(Project.GetPath(item), newDependency);
    }

    public bool Contains(ProjectItem item)
    {
        var id = Project.GetPath(item);
        return Dependencies.ContainsKey(id);
    }
}

public class ProjectDependencyBuilder : ProjectVisitor
{
    private ProjectItemDependencyGraph Graph { get; }

    public ProjectDependencyBuilder(Project project) : base(project)
    {
        Graph = new ProjectItemDependencyGraph(project);
    }

    public ProjectItemDependencyGraph Build(ProjectItemFile startingPoint)
    {
        // This resolves to the virtual file overload, so the start file runs the file hook and
        // loads its document directly.
        Visit(startingPoint);
        return Graph;
    }

    protected override bool ShouldVisit(ProjectItem item)
    {
        return !Graph.Contains(item);
    }

    protected override bool OnDocumentVisit(FlowDocument document, ProjectItemFile projectItem)
    {
        Graph.Add(projectItem);
        return base.OnDocumentVisit(document, projectItem);
    }
}
