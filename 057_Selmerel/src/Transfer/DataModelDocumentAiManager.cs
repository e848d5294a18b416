/*
 * Asks built-in generation templates about a data model and returns their text answers. Each
 * method turns the model into a schema string, pairs it with any extra input as named values, runs
 * the template on a thread-pool task and blocks until it completes, so callers wait synchronously
 * and no call can be cancelled.
 */
using System.Threading.Tasks;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class DataModelDocumentAiManager
    {
        public string GenerateTableDescription(string dataModel)
        {
            var input = new[]
            {
                new NameValue("Schema", DataModelInfoExtensionMethods.GetDataModelSchema(dataModel))
            };


            // The template runs on a pool thread while .Result below blocks the caller until it
            // finishes; a failure surfaces there as an AggregateException.
            var descriptionTask = Task.Run(() =>
            {
                var templateRunner = new TemplateRunner(BuiltInLlmGenerationTemplates.GenerateTableDescription);
                return templateRunner.RunTemplate(input, CancellationToken.None);
            });

            var description = descriptionTask.Result;

            return description;
        }

        public string GetForeignKeys(string dataModel, string foreignKeyCandidates)
        {
            // Same schema input as the table description, plus the candidate list passed through
            // unchanged.
            var input = new[]
            {
                new NameValue("Schema", DataModelInfoExtensionMethods.GetDataModelSchema(dataModel)),
                new NameValue("ForeignKeyCandidates", foreignKeyCandidates)
            };


            var descriptionTask = Task.Run(() =>
            {
                var templateRunner = new TemplateRunner(BuiltInLlmGenerationTemplates.GetForeignKeys);
                return templateRunner.RunTemplate(input, CancellationToken.None);
            });

            var description = descriptionTask.Result;

            return description;
        }

        public string ResolvePrimaryKeyConflicts(string dataModel, string ConflictingCandidates)
        {
            var input = new[]
            {
                new NameValue("Schema", DataModelInfoExtensionMethods.GetDataModelSchema(dataModel)),
                new NameValue("ConflictingCandidates", ConflictingCandidates)
            };


            var descriptionTask = Task.Run(() =>
            {
                // Conflicting candidates go to the GetPrimaryKeys template, which receives them
                // under the ConflictingCandidates name.
                var templateRunner = new TemplateRunner(BuiltInLlmGenerationTemplates.GetPrimaryKeys);
                return templateRunner.RunTemplate(input, CancellationToken.None);
            });

            var description = descriptionTask.Result;

            return description;
        }
    }
}
