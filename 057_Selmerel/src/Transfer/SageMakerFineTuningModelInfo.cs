/*
 * Keeps per-model token prices and estimates a cost as token count times price per million tokens.
 * The model table is built on first access to Models and cached in a static field. The static
 * helpers look a model up by exact name and call the instance estimate.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer
{
	public class SageMakerFineTuningModelInfo
	{
		private static Dictionary<string, SageMakerFineTuningModelInfo> _models;        

		public SageMakerFineTuningModelInfo(string modelName)
		{
			Model = modelName;
		}

		public string Model { get; set; }

		public decimal InputTokenCostPerMillionTokens		{ get; set; }
		public decimal OutputTokenCostPerMillionTokens		{ get; set; }
		public decimal TrainingCostPerMillionTokens			{ get; set; }

		public static decimal CalculateCost(string modelName, int inputTokenCount, int outputTokenCount, int trainingTokenCount)
		{
			// An unknown name throws KeyNotFoundException. Lookup is case-sensitive because the
			// dictionary uses the default string comparer.
			var model = Models[modelName];

			return model.GetCostEstimate(inputTokenCount, outputTokenCount, trainingTokenCount);
		}

		public static decimal GetCostEstimate(string modelName, int tokenCount)
		{
			var model = Models[modelName];

			// Counts every token as a training token, with zero input and output tokens. For
			// example, 2,000,000 tokens at 25.00 gives 50.00.
			return model.GetCostEstimate(0, 0, tokenCount);
		}

		/// <summary>
		/// Each int count is promoted to decimal before multiplying, so large counts do not
		/// overflow int arithmetic. Example with the table prices: 200,000 input gives 0.75,
		/// 100,000 output gives 1.50, and 1,000,000 training gives 25.00, for a total of 27.25.
		/// </summary>
		public decimal GetCostEstimate(int inputTokenCount, int outputTokenCount, int trainingTokenCount)
		{
			var inputCost = inputTokenCount * InputTokenCostPerMillionTokens / 1_000_000;
			var outputCost = outputTokenCount * OutputTokenCostPerMillionTokens / 1_000_000;
			var trainingCost = trainingTokenCount * TrainingCostPerMillionTokens / 1_000_000;

			return inputCost + outputCost + trainingCost;

		}


		/// <summary>
		/// The table is exposed read-only, and it is built only when first read.
		/// </summary>
		public static IReadOnlyDictionary<string, SageMakerFineTuningModelInfo> Models => _models ??= GetTrainableModels();


		private static Dictionary<string, SageMakerFineTuningModelInfo> GetTrainableModels()
		{
			// All five entries carry the same prices per million tokens: 3.75 input, 15.00 output
			// and 25.00 training. Each key equals its entry's Model name.
			var models = new Dictionary<string, SageMakerFineTuningModelInfo>
						 {
							 {
								 "huggingface-tc-distilbert-base-uncased",
								 new SageMakerFineTuningModelInfo("huggingface-tc-distilbert-base-uncased")
								 {

									 InputTokenCostPerMillionTokens		= 3.75m,
									 OutputTokenCostPerMillionTokens	= 15.00m,
									 TrainingCostPerMillionTokens		= 25.00m
								 }
							 },
							 {
								 "huggingface-llm-falcon-7b-bf16",
								 new SageMakerFineTuningModelInfo("huggingface-llm-falcon-7b-bf16")
								 {

									 InputTokenCostPerMillionTokens		= 3.75m,
									 OutputTokenCostPerMillionTokens	= 15.00m,
									 TrainingCostPerMillionTokens		= 25.00m
								 }
							 },
							 {
								 "huggingface-textgeneration1-gpt-j-6b",
								 new SageMakerFineTuningModelInfo("huggingface-textgeneration1-gpt-j-6b")
								 {

									 InputTokenCostPerMillionTokens		= 3.75m,
									 OutputTokenCostPerMillionTokens	= 15.00m,
									 TrainingCostPerMillionTokens		= 25.00m
								 }
							 },
							 {
								 "meta-textgeneration-llama-2-7b",
								 new SageMakerFineTuningModelInfo("meta-textgeneration-llama-2-7b")
								 {

									 InputTokenCostPerMillionTokens		= 3.75m,
									 OutputTokenCostPerMillionTokens	= 15.00m,
									 TrainingCostPerMillionTokens		= 25.00m
								 }
							 },

							 {
								 "meta-textgeneration-llama-2-7b-f",
								 new SageMakerFineTuningModelInfo("meta-textgeneration-llama-2-7b-f")
								 {

									 InputTokenCostPerMillionTokens		= 3.75m,
									 OutputTokenCostPerMillionTokens	= 15.00m,
									 TrainingCostPerMillionTokens		= 25.00m
								 }
							 },

						 };
			

			return models;
		}
	}
}
