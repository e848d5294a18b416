/*
 * Produces the ECharts script for a collapsible tree. Embedded data is wrapped in one array
 * constant, dataSet, which AddVariables aliases as data for the single tree series. The option
 * object holds a tooltip and the series. The tooltip formatter lists the hovered node's category
 * path, its field names and, depending on the contingency type, its value. The series label
 * formatter shortens long node names according to the window width.
 */
using System.Linq;
using System.Text;

namespace Selmerel.Visualization
{
    internal class EchartsTreeRenderer : EchartsPlotRenderer
    {
        public override string StartEmbedData()
        {
            // Embedded records land inside one constant array, which StopEmbedData closes.
            return "const dataSet = [";
        }

        public override string StopEmbedData()
        {
            return "];\n";
        }

        public override string SetRestofOptions(PlotPropertiesBase plotPropertiesBase)
        {
            StringBuilder text = new StringBuilder();
            TreeProperties plotProperties = (TreeProperties)plotPropertiesBase;
            // data has to be declared before the option object because the tree series reads it.
            text = AddVariables(text);

            text = BuildGraphOptions(text, plotProperties);


            text = AssignOptions(text);
            return text.ToString();
        }

        private StringBuilder AddVariables(StringBuilder text)
        {
            text.Append("var depth = 0;\n");
            text.Append("var data = dataSet;\n");
            return text;

        }

        public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
        {
            // The cast throws InvalidCastException for a different properties type.
            TreeProperties plotProperties = (TreeProperties)plotPropertiesBase;
            text.Append("option = {\n");

            text = AddtooltipOptionsTree(text, plotProperties);
            text.Append(",\n");
            text.Append("series:[\n");

            text = AddTreeSeries(text);
            // A trailing comma after the only series is accepted in a JavaScript array literal.
            text.Append(",\n");


            text.Append("    ]\n");
            text.Append("};\n");

            return text;
        }

        protected StringBuilder AddtooltipOptionsTree(StringBuilder text, TreeProperties plotProperties)
        {
            // Default formatter body, which always shows the value line. It is used as is for the
            // Frequency contingency type.
            string contingencyTargetText = "return `${params.marker} ${esc(params.treeAncestors[1].name)} <br> Field: ${fields} <br> Category: ${ancestors} <br> " + plotProperties.ContingencyType + ": ${value}` ;\n";
            // For other contingency types the value appears only on leaf nodes, those with no
            // children. Inner nodes get the same text without the value line.
            if (plotProperties.ContingencyType != "Frequency")
            {
                contingencyTargetText = "if(params.data.children.length == 0)\n            " + contingencyTargetText + "      return `${params.marker} ${esc(params.treeAncestors[1].name)} <br> Field: ${fields} <br> Category: ${ancestors}`;\n";
            }
            // esc turns &, <, >, double and single quotes into numeric references, for example <
            // becomes &#60;, so names and values display as text. With treeAncestors.length = 5
            // the fields read dimensions[1] | dimensions[2], and the category path joins ancestor
            // names 2, 3 and 4 with ' | '. dimensions is read from the surrounding script scope.
            text.Append(
            "tooltip: { \n" +
            "    confine: 'true',\n" +
            "   trigger: 'item',\n" +
            "   triggerOn: 'mousemove',\n" +
            "   formatter: function(params){\n" +
            "       const esc = s => String(s).replace(/[&<>\"']/g, c => '&#' + c.charCodeAt(0) + ';');\n" +
            "       let ancestors = \"\";\n" +
            "       let fields = \"\";\n" +
            "       let length = params.treeAncestors.length;\n" +
            "       let value = (params.value === undefined) ? \"\": esc(params.value.toString());\n" +
            "       if (length - 4 >= 0)\n" +
            "           fields += esc(dimensions[length - 4]) + \" | \";\n" +
            "       if (length - 3 >= 0)\n" +
            "           fields += esc(dimensions[length - 3]);\n" +
            "       for (let i = 2; i < length; i++)\n" +
            "       {\n" +
            "           ancestors += esc(params.treeAncestors[i].name);\n" +
            "           if (i < length - 1)\n" +
            "               ancestors += \" | \";\n" +
            "       }\n" +
            "       " + contingencyTargetText +
            "   }" +
            "}");
            return text;
        }

        /// <summary>
        /// The label rules run in order and a later match overwrites an earlier one, so the
        /// narrowest matching width wins. A 12-character name at window width 700 matches the 1200
        /// rule (8 characters) and then the 800 rule, ending as its first 5 characters plus '..'.
        /// Names under 6 characters are never shortened. Inner node labels sit to the left of their
        /// symbol and leaf labels to the right.
        /// </summary>
        private StringBuilder AddTreeSeries(StringBuilder text)
        {
            text.Append(
            "{\n" +
            "    type: 'tree',\n" +
            "    data: data,\n" +
            "    top: '1%',\n" +
            "    left: '18%',\n" +
            "    bottom: '1%',\n" +
            "    right: '20%',\n" +
            "    symbolSize: 7,\n" +
            "    label: {\n" +
            "        formatter: function(params){\n" +
            "           let labelString = params.name;\n" +
            "           let val = labelString;\n" +
            "           if (labelString.length >= 16){\n" +
            "               val = labelString.substring(0, 14).concat('..');\n" +
            "           }\n" +
            "           if (window.innerWidth < 1400 && labelString.length >= 14){\n" +
            "               val = labelString.substring(0, 10).concat('..');\n" +
            "           }\n" +
            "           if (window.innerWidth < 1200 && labelString.length >= 12){\n" +
            "               val = labelString.substring(0, 8).concat('..');\n" +
            "           }\n" +
            "           if (window.innerWidth < 800 && labelString.length >= 10){\n" +
            "               val = labelString.substring(0, 5).concat('..');\n" +
            "           }\n" +
            "           if (window.innerWidth < 400 && labelString.length >= 6){\n" +
            "               val = labelString.substring(0, 3).concat('..');\n" +
            "           }\n" +
            "           return val;\n" +
            "        },\n" +
            "        position: 'left',\n" +
           "        verticalAlign: 'middle',\n" +
            "        align: 'right',\n" +
            "        fontSize: 11,\n" +
            "        fontWeight: 'bold'\n" +
            "    },\n" +
            "    leaves: {\n" +
            "        label: {\n" +
            "            position: 'right',\n" +
            "            verticalAlign: 'middle',\n" +
            "            align: 'left'\n" +
            "        }\n" +
            "    },\n" +
            "    expandAndCollapse: true,\n" +
            "    animationDuration: 550,\n" +
            "    animationDurationUpdate: 750\n" +
            "}"
            );
            return text;
        }
    }
}
