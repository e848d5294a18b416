/*
 * Builds outlining for the syntax editor by reparsing the whole snapshot, with carriage returns
 * stripped, into an ATL script on each text change; the script is kept in Script and passed to
 * CustomOutliningSource.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
using Selmerel.RulesEngine.Atl;
using System;
using System.IO;

namespace Selmerel.WindowsControls;
public class CustomOutliner : IOutliner
{
    public AutomaticOutliningUpdateTrigger UpdateTrigger => AutomaticOutliningUpdateTrigger.TextChanged;
    public Selmerel.Parsers.Atl.AtlScript Script;

    public IOutliningSource GetOutliningSource(ITextSnapshot snapshot)
    {
        if (snapshot == null)
            return null;

        Script = new AtlScriptParser(new StringReader(snapshot.Text.Replace("\r", ""))).ParseScript();

        return new CustomOutliningSource(snapshot, Script);
    }
}
