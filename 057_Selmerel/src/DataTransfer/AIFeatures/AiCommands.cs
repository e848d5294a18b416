/*
 * Exposes the AI features as one facade over a shared AiPromptManager. Every method except
 * CapiBuilderProgress builds a fresh feature object around that manager, passes it the caller's
 * input, and returns or awaits its task, so no result or feature state survives between calls.
 * CapiBuilderProgress reads builder state through a static call instead. Two methods reshape data:
 * BuildMapsUsingAI attaches a cancellation source to the model, and BuildBulkFilterExpression
 * strips a leading prefix from the reply.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Selmerel.Core.CommonAIModels;
using Selmerel.DataTransfer.AIFeatures.Features;
using Selmerel.Core;

namespace Selmerel.DataTransfer.AIFeatures
{
    public class AiCommands
    {
        /// <summary>
        /// The only state this class holds; it is passed to every feature constructor and is never
        /// replaced.
        /// </summary>
        private readonly AiPromptManager _aiPromptManager;

        public AiCommands(AiPromptManager manager)
        {
            _aiPromptManager = manager;
        }

        /// <summary>
        /// Not async, so the generator's task is returned as is. A null context or a failing
        /// constructor therefore throws from this call itself rather than from the awaited task.
        /// The database info and the natural-language text are both taken from the context.
        /// </summary>
        public Task<string> GenerateSqlWithNaturalLanguage(NaturalLanguageSqlContext naturalLanguageSqlContext)
        {
            var sqlGenerator = new NaturalLanguageSqlGenerator(_aiPromptManager);
            var response = sqlGenerator.Generate(naturalLanguageSqlContext.DatabaseInfo, naturalLanguageSqlContext.NaturalLanguageInput);
            return response;
        }

        /// <summary>
        /// Also returns the detector's task directly; the entity list goes to the constructor, not
        /// to Detect.
        /// </summary>
        public Task<List<ForeignKeyResponse>> InferRelationshipsThroughGPT(List<DataModelEntityAI> entities)
        {
            var detector = new EntityRelationshipDetector(_aiPromptManager, entities);
            return detector.Detect();
        }

        public async Task<List<DimModelEntity>?> BuildDimensionalModel(string model)
        {
            var builder = new DimensionModelBuilderAI(_aiPromptManager, model);
            var result = await builder.Build();

            return result;
        }
        
        /// <summary>
        /// Industry, table count and provider all go to the generator constructor; Generate itself
        /// takes no arguments.
        /// </summary>
        public async Task<string> GenerateOLTPScript(string industry, int tables, string provider)
        {
            var generator = new OLTPScriptGenerator(_aiPromptManager, industry, tables, provider);
            var result = await generator.Generate();
            return result;
        }
        
        /// <summary>
        /// The header flag is fixed when the detector is built, while the sample lines are passed
        /// to the Detect call.
        /// </summary>
        public async Task<IEnumerable<int>> DetectFieldLengths(List<string> sampleLines, bool hasHeader)
        {
            var detector = new FieldLengthDetector(_aiPromptManager, hasHeader);
            var result = await detector.Detect(sampleLines);

            return result;
        }

        public async Task<string> BuildRegex(string document)
        {
            var regexDetector = new RegexDetector(document, _aiPromptManager);
            var pattern = await regexDetector.Build();
            
            return pattern;
        }
        
        /// <summary>
        /// Overwrites the model's CancellationTokenSource with one linked to token. Cancelling the
        /// caller's token cancels the source the builder sees, while cancelling that source leaves
        /// the caller's token untouched.
        /// </summary>
        public async Task<Mapper[]> BuildMapsUsingAI(MapsModel model, System.Threading.CancellationToken token)
        {
            var aiMapBuilder = new AiMapBuilder(_aiPromptManager);
            model.CancellationTokenSource = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(token);
            var result = await aiMapBuilder.BuildMap(model);

            return result;
        }

        public async Task<Mapper[]?> MatchFieldsUsingAI(IEnumerable<string> sources, IEnumerable<string> targets)
        {
            var aiSemanticMatch = new AiSemanticMatch(_aiPromptManager);
            var result = await aiSemanticMatch.MatchFields(sources, targets);

            return result;
        }

        public async Task<string> DetectFixedLengthFieldMarkers(string data)
        {
            var detector = new FixedLengthFieldMarker(_aiPromptManager);
            var result = await detector.Detect(data);

            return result;
        }

        public async Task<Mapper[]?> DetectFieldDomain(string[] candidateTypes, string data)
        {
            var detector = new FieldDomainDetector(candidateTypes, _aiPromptManager);
            var result = await detector.Detect(data);

            return result;
        }

        public async Task<string> DetectDocumentType(string[] candidateTypes, string document)
        {
            var detector = new DocumentTypeDetector(candidateTypes, _aiPromptManager);
            var result = await detector.Detect(document);

            return result;
        }

        public async Task<DelimiterDetectionModel> DetectDelimiter(string fileText)
        {
            var detector = new AiDelimiterDetector(_aiPromptManager);
            var result = await detector.Detect(fileText);

            return result;
        }

        public async Task<List<AutoLayoutRegionModel>> DetectRmTemplate(DocumentTemplateDetectorContext documentTemplateDetectorContext)
        {
            var detector = new DocumentTemplateDetector(_aiPromptManager);
            var result = await detector.GetTemplate(documentTemplateDetectorContext);

            return result;
        }

        public async Task<LayoutContextBuilderResult?> BuildLayoutContext(List<string> headers)
        {
            var builder = new LayoutContextBuilder(_aiPromptManager);
            var result = await builder.Build(headers);

            return result;
        }

        /// <summary>
        /// The request part of endpoints configures the builder, and its categories are what
        /// BuildCapi works through.
        /// </summary>
        public async Task<CapiBuilderResponse?> BuildCapi(CapiEndpoints endpoints)
        {
            var builder = new ApiBrowserAiCapiBuilder(_aiPromptManager, endpoints.CapiRequest);
            var result = await builder.BuildCapi(endpoints.Categories);
            
            return result;
        }

        /// <summary>
        /// Uses the same builder class as BuildCapi but only retrieves the endpoint list for the
        /// request.
        /// </summary>
        public async Task<CapiEndpointsResponse?> GetCapiEndpointsUsingAI(CapiRequest request)
        {
            var endpointsRetriever = new ApiBrowserAiCapiBuilder(_aiPromptManager, request);
            var result = await endpointsRetriever.RetrieveCapiEndpoints();

            return result;
        }

        /// <summary>
        /// State is read through a static method, so no prompt manager or builder instance is
        /// needed.
        /// </summary>
        public async Task<CapiBuilderState> CapiBuilderProgress()
        {
            var result = await ApiBrowserAiCapiBuilder.RetrieveCapiBuilderStateAsync();
            return result;
        }

        public async Task<string?> BuildBulkFilterExpression(string userPrompt)
        {
            var builder = new BulkFilterExpressionBuilder(_aiPromptManager);
            var expression = await builder.Build(userPrompt);
            
            // The builder's reply may start with "output:", which is removed before the expression
            // is returned.
            expression = SanitizeExpression(expression);
            
            return expression;
        }

        /// <summary>
        /// Strips one leading "output:" prefix: "output:Amount &gt; 100" becomes "Amount &gt; 100".
        /// The match is case-sensitive and must sit at the very start, so "Output:x" and "
        /// output:x" come back unchanged, and null comes back as null.
        /// </summary>
        private static string SanitizeExpression(string? expression)
        {
            const string prefix = "output:";
            if (expression == null || !expression.StartsWith(prefix))
            {
                return expression!;
            }
            
            // Remove the prefix from the start of the string
            return expression.Substring(prefix.Length);
        }
    }
}
