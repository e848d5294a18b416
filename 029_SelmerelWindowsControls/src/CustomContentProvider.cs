/*
 * Builds themed HTML tooltip text for Python functions, fields, parameters and types from a
 * resolver result held in Tag. GetContent picks a converter by the runtime type of Tag. The
 * converters build on each other: a function's signature calls ConvertParameterToString once per
 * parameter. Both color properties read the IDE theme on every access, so text built after a theme
 * change uses the new colors.
 */
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using Selmerel.IDE.WPF;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Tag must be set before GetContent is called.
    /// </summary>
    public class CustomContentProvider : IParameterizedContentProvider
    {
        public int? ParameterIndex { get; set; }
        public object Tag { get; set; }


        public string NormalTextColor
        {
            get
            {
                // Any theme other than LightMode counts as dark and gets the light text color.
                if (IdeForm.VisualColorSchemaType != IDE.VisualThemes.LightMode)
                    return "white";

                return "black";
            }
        }

        public string KeywordTextColor
        {
            get
            {
                if (IdeForm.VisualColorSchemaType != IDE.VisualThemes.LightMode)
                    return "#5b99d7";

                return "#1800ff";
            }
        }

        public object GetContent()
        {
            var t = Tag as IFunctionResolverResult;
            var function = t?.Function;

            // The first matching pattern wins; a null Tag or any other type falls to the discard
            // arm.
            var content = Tag switch
            {
                IFunctionResolverResult f => ConvertFunctionToString(f.Function),
                IFieldResolverResult field => ConvertFieldToString(field.Field),
                IParameterResolverResult param => ConvertParameterToString(param.Parameter),
                ITypeResolverResult type => ConvertTypeToString(type.Type),
                _ => null
            };

            // Unrecognized tags give null rather than an empty HTML wrapper.
            if (content == null)
                return null;

            return new HtmlContentProvider(content).GetContent();
        }

        public string ConvertTypeToString(ITypeDefinition typeDefinition)
        {
            string className = typeDefinition.Name;
            // The keyword color is fixed here, while the class name follows NormalTextColor.
            var content = $"<span style=\"color: #0202fe;\">class</span> <span style=\"color: {NormalTextColor};\">{className}</span>";
            return content;
        }

        public string ConvertFunctionToString(IFunctionDefinition function)
        {
            var content = new StringBuilder();

            string className = string.Empty;
            // The null-conditional keeps a function with no declaring type from throwing, and such
            // a function gets no class prefix.
            if (!string.IsNullOrEmpty(function.DeclaringType?.Name))
            {
                className = "<span style=\"color: #2b91af;\">" + function.DeclaringType.Name + "</span>" + ".";
            }

            // The panel background is transparent, so the themed popup background shows through.
            content.Append("<div style=\"font-family: 'Consolas', 'Courier New', monospace; font-size: 12px; background-color: transparent; padding: 5px 0px; border-radius: 3px; border: 1px solid #cccccc; width: auto; max-width: 450px; box-shadow: 0 2px 4px rgba(0,0,0,0.1);\"><div>");
            // For method bar of class Foo with parameters self and x of type int, the text reads
            // def Foo. bar(self, x : int), with the docstring shown below it.
            content.Append($"<span style=\"color: {KeywordTextColor};\">def</span> {className} <span style=\"color: {NormalTextColor};\">{function.Name}</span>(");

            var paramList = new List<string>();
            foreach (var param in function.Parameters)
            {
                paramList.Add(ConvertParameterToString(param));
            }

            // An empty parameter list joins to nothing and gives ().
            content.Append(string.Join(", ", paramList));

            content.AppendLine(")</div>");
            // The docstring is appended as-is, inside the outer div opened above.
            content.Append($"<span style=\"color: green; padding-top: 3px; padding-bottom: 0px;\">{function.Docstring}</span></div>");

            return content.ToString();
        }

        public string ConvertFieldToString(IFieldDefinition field)
        {
            string type = field.Name;
            if (type != "self")
            {
                if (!string.IsNullOrEmpty(field.Type?.Name))
                {
                    type += " : <span style=\"color: #228cff;\">" + field.Type.Name + "</span>";
                }
            }

            var content = $"<span style=\"color: {NormalTextColor};\">{type}</span>";
            return content;
        }

        public string ConvertParameterToString(IParameterDefinition param)
        {
            string value = param.Name;
            // The self parameter is shown bare, with no type annotation, even when its type
            // resolves.
            if (value != "self")
            {
                // A missing type or empty type name leaves just the name, such as x instead of x :
                // int.
                if (!string.IsNullOrEmpty(param.Type?.Name))
                {
                    value += " : <span style=\"color: #2b91af;\">" + param.Type.Name + "</span>";
                }
            }

            var content = $"<span style=\"color: {NormalTextColor};\">{value}</span>";
            return content;
        }
    }
}
