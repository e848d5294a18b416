/*
 * Produces a resolved AiTemplate for an agent node whose item data holds template text and
 * optional Python code. When Python code is present, it runs through the session's Python runner
 * with the agent context passed in. The result's to_dict() is turned into string pairs, and the
 * template is resolved with them. Listeners are told when the script starts, fails and ends.
 * Without code, non-blank template text is resolved with no values. In both cases the template
 * object on the item data is resolved in place and returned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent
{
    internal class AiTemplateTextBuilder
    {
        private AiAgentNode _node;

        public AiTemplateTextBuilder(AiAgentNode node)
        {
            _node = node;
        }

        /// <summary>
        /// A direct cast, so an ItemData that lacks the interface throws InvalidCastException.
        /// </summary>
        private IHasTemplateTextAndPythonCode TemplateItemData => (IHasTemplateTextAndPythonCode)_node.ItemData;

        public async Task<AiTemplate> ResolveTemplate(AiAgentSession session)
        {
            if (!string.IsNullOrWhiteSpace(TemplateItemData.PythonCode))
            {
                try
                {
                    await session.Listeners.OnPythonScriptRunStart(session, _node.Name, TemplateItemData.PythonCode);

                    var pythonCodeRunner = session.GetPythonCodeRunner();
                    var pythonRunSettings = PythonRunSettings.CreateAiAgentRunSettings(TemplateItemData.PythonCode);
                    pythonRunSettings.Instances.Add("agent_context", session.Context);
                    pythonRunSettings.PyInstances.Add("data_context");
                    pythonRunSettings.EntryPoint = TemplateItemData.PythonMethodName;
                    pythonRunSettings.CancellationToken = session.CancellationToken;
                    // Iterating the dict yields its keys. Each key and value is turned into a
                    // string, and a null value stays null in the map.
                    pythonRunSettings.PostProcessCode = (dynamic input) =>
                    {
                        var res = new Dictionary<string, string>();
                        var dict = input.to_dict();
                        foreach (var dictKeyPair in dict)
                        {
                            res[dictKeyPair.ToString()] = dict[dictKeyPair.ToString()]?.ToString();
                        }

                        return res;
                    };

                    var template = TemplateItemData.Template;
                    var wrapperCode = template.GetWrapperCode(true);

                    // The template's wrapper code is added as a dependency of the script run.
                    pythonRunSettings.Dependencies.Add(wrapperCode);

                    var resultAnsweredDictionary = (Dictionary<string, string>)await pythonCodeRunner.RunAsync(pythonRunSettings, _node.Name);

                    template.Resolve(resultAnsweredDictionary);

                    return template;
                }
                catch (Exception e)
                {
                    await session.Listeners.OnError(session, _node.Name, e);
                    // The error goes to listeners and is rethrown unchanged; the finally block
                    // still sends the end notice.
                    throw;
                }
                finally
                {
                    await session.Listeners.OnPythonScriptRunEnd(session, _node.Name);
                }
            }
            else if (!string.IsNullOrWhiteSpace(TemplateItemData.Template.Text))
            {
                TemplateItemData.Template.Resolve(new Dictionary<string, string>().AsReadOnly());
                return TemplateItemData.Template;
            }

            // Reached when both the Python code and the template text are null, empty or
            // whitespace.
            throw new InvalidOperationException("No text template or python code found.");
        }
    }
}
