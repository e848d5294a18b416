/*
 * Tree node for one REST parameter property. Its text shows the name plus parameter type, data
 * type and Yes or No for required, and the parameter object is kept in Tag.
 */
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    internal class RestParameterPropertyNode : TreeNode
    {
        public RestParameterPropertyNode(string name, RestParameterProperties restParameter) : base(name)
        {
            ImageKey = "RestParameterProperty";
            SelectedImageKey = "RestParameterProperty";
            // Name keeps the bare name while Text adds the details, so key lookups in the node
            // collection use the plain name.
            Name = name;

            Text = string.Format(
                "{0} (Type:{1}, Data type:{2}, Required:{3})",
                name,
                restParameter.ParameterType,
                restParameter.DataType,
                (restParameter.IsRequired ? "Yes" : "No"));
            Tag = restParameter;
        }
    }
}
