/*
 * Holds per-model fine-tuning token prices and turns token counts into a cost estimate. A static
 * table keyed by model name is built on the first read of Models and reused afterwards. The static
 * helpers look a model up in that table and pass the counts to the instance method, which prices
 * input, output and training tokens per million and adds the three costs. An unknown model name
 * makes the dictionary indexer throw KeyNotFoundException.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer.OpenAi;

public class OpenAiFineTuningModelInfo
{
	/// <summary>
	/// Stays null until Models is first read.
	/// </summary>
	private static Dictionary<string, OpenAiFineTuningModelInfo> _models;

	public OpenAiFineTuningModelInfo(string modelName)
	{
		Model = modelName;
	}

	public string Model { get; set; }

	public decimal InputTokenCostPerMillionTokens { get; set; }
	public decimal OutputTokenCostPerMillionTokens { get; set; }
	public decimal TrainingCostPerMillionTokens { get; set; }

	public OpenAiFineTuningFormat Format { get; set; }

	public static decimal CalculateCost(string modelName, int inputTokenCount, int outputTokenCount, int trainingTokenCount)
	{
		var model = Models[modelName];
		return model.GetCostEstimate(inputTokenCount, outputTokenCount, trainingTokenCount);
	}

	public static decimal GetCostEstimate(string modelName, int tokenCount)
	{
		var model = Models[modelName];
		// Treats the whole count as training tokens; input and output are priced as zero.
		return model.GetCostEstimate(0, 0, tokenCount);
	}

	public decimal GetCostEstimate(int inputTokenCount, int outputTokenCount, int trainingTokenCount)
	{
		// An int times a decimal gives a decimal, so dividing afterwards keeps fractions. For
		// example, 200000 training tokens at 3 per million give 600000 / 1000000 = 0.6.
		var inputCost = inputTokenCount * InputTokenCostPerMillionTokens / 1000000;
		var outputCost = outputTokenCount * OutputTokenCostPerMillionTokens / 1000000;
		var trainingCost = trainingTokenCount * TrainingCostPerMillionTokens / 1000000;
		return inputCost + outputCost + trainingCost;
	}

	public static IReadOnlyDictionary<string, OpenAiFineTuningModelInfo> Models => _models ?? (_models = GetTrainableModels());

	private static Dictionary<string, OpenAiFineTuningModelInfo> GetTrainableModels()
	{
		return new Dictionary<string, OpenAiFineTuningModelInfo>
		{
			{ "gpt-4o-2024-08-06", new OpenAiFineTuningModelInfo("gpt-4o-2024-08-06")
				{
					InputTokenCostPerMillionTokens = 3.75m,
					OutputTokenCostPerMillionTokens = 15m,
					TrainingCostPerMillionTokens = 25m
				}
			},
			{ "gpt-4o-mini-2024-07-18", new OpenAiFineTuningModelInfo("gpt-4o-mini-2024-07-18")
				{
					InputTokenCostPerMillionTokens = 0.3m,
					OutputTokenCostPerMillionTokens = 1.2m,
					TrainingCostPerMillionTokens = 3m
				}
			},
			{ "gpt-3.5-turbo-0125", new OpenAiFineTuningModelInfo("gpt-3.5-turbo-0125")
				{
					InputTokenCostPerMillionTokens = 0.5m,
					OutputTokenCostPerMillionTokens = 1.5m,
					TrainingCostPerMillionTokens = 8m
				}
			},
			{ "gpt-3.5-turbo-1106", new OpenAiFineTuningModelInfo("gpt-3.5-turbo-1106")
				{
					InputTokenCostPerMillionTokens = 1,
					OutputTokenCostPerMillionTokens = 2m,
					TrainingCostPerMillionTokens = 8m
				}
			},
		};
	}
}
