/*
 * Runs an end-to-end demo that parses two sample Python function definitions, adds descriptions to
 * them, prints the generated tool specification, then validates five sample call strings and
 * prints a verdict for each. Initialize is called before parsing, and all work stays inside the
 * using block, so the parser is disposed only after validation has run.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Selmerel.AI.Tools;

public class TesterProgram
{
    public static void Tester()
    {
        string sampleCode = @"
def templates_search_documents(query: str, filter: dict = None) -> list:
    # Search for documents matching the query
    pass

def agents_generate_image(prompt: str, style: str = 'realistic', width: int = 512, height: int = 512) -> str:
    # Generate an image based on the prompt
    pass
";
        using (var parser = new PythonFunctionParser())
        {
            parser.Initialize();

            var functionDefs = parser.ParseFunctions(sampleCode);

            var toolGenerator = new LlmToolGenerator();

            var functionDescriptions = new Dictionary<string, string>
            {
                { "search_documents", "Search for documents matching the provided query" },
                { "generate_image", "Generate an image based on the provided prompt and style" }
            };

            var parameterDescriptions = new Dictionary<(string FunctionName, string ParameterName), string>
            {
                { ("search_documents", "query"), "The search query string" },
                { ("search_documents", "filter"), "Optional filters to apply to the search" },
                { ("generate_image", "prompt"), "Descriptive text of the image to generate" },
                { ("generate_image", "style"), "Style of the generated image (e.g., realistic, cartoon, sketch)" },
                { ("generate_image", "width"), "Width of the generated image in pixels" },
                { ("generate_image", "height"), "Height of the generated image in pixels" }
            };

            // The enriched result replaces functionDefs, so the printed specification and the
            // validator both use the described definitions.
            functionDefs = toolGenerator.EnrichFunctionDefinitions(functionDefs, functionDescriptions, parameterDescriptions);

            var toolsSpec = LlmToolGenerator.GenerateToolsSpecification(functionDefs);

            Console.WriteLine("LLM Tools Specification:");
            Console.WriteLine(toolsSpec);

            var validator = new FunctionCallValidator(functionDefs);

            // The cases cover a positional call, keyword arguments, an unknown function, an
            // unknown parameter and a mix of positional and keyword arguments.
            string[] testCalls = new[]
            {
                "search_documents(\"AI and machine learning\")",
                "generate_image(prompt=\"A beautiful sunset\", style=\"watercolor\")",
                "unknown_function()",
                "search_documents(query=\"AI\", unknown_param=\"value\")",
                "generate_image(\"Mountain landscape\", width=1024)"
            };

            Console.WriteLine("\nValidating function calls:");
            foreach (var call in testCalls)
            {
                var result = validator.ValidateFunctionCallWithPythonnet(call);
                // Each output line shows the call text, then either Valid or Invalid followed by
                // the validator's error message.
                Console.WriteLine($"{call} - {(result.IsValid ? "Valid" : "Invalid: " + result.ErrorMessage)}");
            }
        }
    }
}
