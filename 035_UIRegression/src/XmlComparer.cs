/*
 * Compares a baseline XML file against the fixed current file with XMLUnit and reports the
 * differences. The constructor loads both files, reorders field elements so their order does not
 * count, and prepares the filters. BuildComparer must run before GetDifferencesCount or
 * GetXmlDifferences, because it fills the filtered list those two read. The temp-file helpers
 * delete or move the current file, and no new comparer can be built until that file is written
 * again.
 */
using System.Xml;
using Org.XmlUnit.Builder;
using Org.XmlUnit.Diff;
using System.Xml.Linq;

public class XmlComparer
{
    // make static to avoid generating XML file for every testcase
    private static readonly string _xmlFilePathCurrent = @"C:\temp\uiautomation_dataflow_current.xml";

    public static string XmlFilePathCurrent
    {
        get => _xmlFilePathCurrent;
    }

    /// <summary>
    /// Elements with these names are skipped wherever they appear. The LogEventsList entry keeps
    /// the recorded event list out of the comparison.
    /// </summary>
    readonly List<string> _nodesToIgnore = new List<string>()
    {
        "LogEventsList",
        "UniqueId",
        "Name",
        "ActionId",
        "NodeBounds",
        "Repository",
        "IsReadyForPreview",
        "VisualInfo",
        "RelativePath"
    };
    readonly List<string> _attributesToIgnore = new List<string>()
    {
        "ProductVersion"
    };

    private readonly string _xmlBaseline;
    private readonly string _xmlCurrent;
    private readonly Predicate<XmlNode> _nodeFilter;
    private readonly Predicate<XmlNode> _attributeFilter;
    private readonly ElementSelector _conditionalElementSelector;
    private Diff _xmlDifferences;
    private List<Difference> _filteredDifferences;

    public XmlComparer(string filePath1)
    {
        // Both files must exist, or XDocument.Load throws.
        var xmlDoc1 = XDocument.Load(filePath1);
        var xmlDoc2 = XDocument.Load(_xmlFilePathCurrent);

        // ✅ Sort child elements
        SortFieldsElement(xmlDoc1);
        SortFieldsElement(xmlDoc2);

        _xmlBaseline = xmlDoc1.ToString();
        _xmlCurrent = xmlDoc2.ToString();

        // The filters compare XmlNode.Name, which includes any namespace prefix.
        _nodeFilter = node => !_nodesToIgnore.Contains(node.Name);
        _attributeFilter = attribute => !_attributesToIgnore.Contains(attribute.Name);
        // Pairs test elements with baseline elements that have the same name.
        _conditionalElementSelector = ElementSelectors.Default;
    }
    /// <summary>
    /// For each Fields element, takes the name of its first child element, for example Entity. For
    /// every child with that name, it reorders that child's own elements alphabetically by local
    /// name, so Type followed by Alias becomes Alias followed by Type. Children with other names
    /// are left as they are, and OrderBy keeps elements with equal names in their original order.
    /// </summary>
    private void SortFieldsElement(XDocument xmlDoc)
    {
        foreach (var parent in xmlDoc.Descendants("Fields").ToList())
        {
            // get the type of the first child to group sorting only for homogeneous elements
            var firstChild = parent.Elements().FirstOrDefault();
            if (firstChild != null)
            {
                string typeName = firstChild.Name.LocalName; // type of elements: Entity, Table
                var children = parent.Elements(typeName).ToList(); // filter only of this type

                foreach (var child in children)
                {
                    // sort the elements of each field by their name
                    var sortedElements = child.Elements().OrderBy(element => element.Name.LocalName).ToList();

                    // ToList captured the elements before this removal, so the same elements can
                    // be added back in sorted order.
                    child.Elements().Remove();
                    child.Add(sortedElements);
                }
            }
        }
    }

    public void BuildComparer()
    {
        _xmlDifferences = DiffBuilder
                .Compare(Input.FromString(_xmlBaseline))
                .WithTest(Input.FromString(_xmlCurrent))
                .CheckForSimilar()
                .CheckForIdentical()
                .IgnoreComments()
                .IgnoreWhitespace()
                .NormalizeWhitespace()
                .WithNodeFilter(_nodeFilter)
                .WithAttributeFilter(_attributeFilter)
                .WithNodeMatcher(new DefaultNodeMatcher(_conditionalElementSelector))
                .Build();

        FilterDifferencesWithAppDataString();
    }

    //workaround for AppData string differences, only for recordings made on different machines
    private void FilterDifferencesWithAppDataString()
    {
        // Matches on each difference's ToString text, so a roaming-profile path in a value on
        // either side removes that difference.
        _filteredDifferences = _xmlDifferences.Differences
            .Where(diff => !diff.ToString().Contains(@"\AppData\Roaming"))
            .ToList();
    }

    public int GetDifferencesCount() => _filteredDifferences.Count();

    /// <summary>
    /// Joins the differences with newlines and returns an empty string when none remain.
    /// </summary>
    public string GetXmlDifferences()
    {
        return string.Join("\n", _filteredDifferences);
    }

    public void DeleteXmlTempFileIfExists()
    {
        if (File.Exists(_xmlFilePathCurrent))
        {
            File.Delete(_xmlFilePathCurrent);
        }
    }

    public void BackupXmlTempFile(string backupfilePath)
    {
        if (File.Exists(_xmlFilePathCurrent)) 
        {
            // Overwrites any file already at backupfilePath.
            File.Move(_xmlFilePathCurrent, backupfilePath, overwrite: true);
        }
    }
}
