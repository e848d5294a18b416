/*
 * Narrows a set of primary-key candidate attributes by applying, in configured order, the
 * resolution rules held in the options. The constructor compiles every condition-type rule's text
 * into an expression once, against a context schema from BuildContextMeta. Resolve then runs each
 * active rule as a filter over the current candidates. For condition rules, each attribute gets a
 * fresh interpreter whose context values match that schema's element names.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    public class PrimaryKeyResolution
	{
		public PrimaryKeyResolution(PrimaryKeyOptions options)
		{
			Options = options;
			// Compiling here means Resolve can run condition rules without parsing their text
			// again; it also writes the compiled expression back onto the option objects.
			CompileExpressions();
		}

		private PrimaryKeyOptions Options { get; set; }

		public ProfileAttribute[] Resolve(IEnumerable<ProfileAttribute> candidates)
		{
			// With no rules configured, every candidate is returned unchanged.
			if (Options.MultipleCandidateKeyResolutions.Count == 0)
				return candidates.ToArray();

			var currentCandidates = candidates.ToArray();

			foreach (var resolution in Options.MultipleCandidateKeyResolutions)
			{
				// Checked before each rule, so rules listed earlier take priority and later ones
				// never run once a single candidate remains.
				if (currentCandidates.Length == 1)
					break;

				if (!resolution.isActive)
					continue;

				// Such rules were never compiled by CompileExpressions, so their
				// ResolutionExpression may be null and running them is avoided.
				if (resolution.ResolutionType == MultipleCandidateKeyResolutionType.AttributeMeetsCondition &&
					string.IsNullOrEmpty(resolution.ResolutionCondition))
					continue;

				var resolved = resolution.ResolutionType switch
				{
					MultipleCandidateKeyResolutionType.HighestUniqueness =>
						ResolveByHighestUniqueness(currentCandidates),
					MultipleCandidateKeyResolutionType.NonNullable =>
						ResolveByNonNullable(currentCandidates),
					MultipleCandidateKeyResolutionType.HasSpecifiedDataType =>
						ResolveByDataType(currentCandidates, resolution),
					MultipleCandidateKeyResolutionType.AttributeMeetsCondition =>
						ResolveByCondition(currentCandidates, resolution),
					MultipleCandidateKeyResolutionType.AskAI =>
						ResolveByAI(currentCandidates),
					MultipleCandidateKeyResolutionType.ContainsEntityName =>
						ResolveByName(currentCandidates, resolution),
					_ =>
						currentCandidates
				};

				// An empty result leaves the previous set in place, so no rule can remove every
				// candidate; e.g. if two candidates both allow nulls, NonNullable yields nothing
				// and both survive to the next rule.
				if (resolved.Length > 0)
					currentCandidates = resolved;
			}

			return currentCandidates;
		}

		private ProfileAttribute[] ResolveByName(ProfileAttribute[] currentCandidates, MultipleCandidateKeyResolution resolution)
		{
			return currentCandidates.Where(item =>
			{
				// Keeps attributes whose field name contains the entity name as transformed by
				// RemoveLastChar.
				return item.Field.Name.Contains($"{item.Entity.Name.RemoveLastChar()}");
			}).ToArray();
		}

		private ProfileAttribute[] ResolveByAI(ProfileAttribute[] currentCandidates)
		{
			return currentCandidates;
		}

		private ProfileAttribute[] ResolveByDataType(ProfileAttribute[] currentCandidates, MultipleCandidateKeyResolution resolution)
		{
			// Options.KeyTypes is walked in order, and the first type matched by any candidate
			// wins; e.g. with types [X, Y] and candidates typed Y and Y, both Y candidates return.
			foreach (var prioritizedDataType in Options.KeyTypes)
			{
				var dataTypeResolved = currentCandidates
					.Where(item => item.Field.DataType == prioritizedDataType)
					.ToArray();

				if (dataTypeResolved.Length > 0)
					return dataTypeResolved;
			}

			// Empty signals no match; Resolve then keeps the candidates it had.
			return Array.Empty<ProfileAttribute>();
		}

		private ProfileAttribute[] ResolveByCondition(IEnumerable<ProfileAttribute> currentCandidates, MultipleCandidateKeyResolution condition)
		{
			return currentCandidates.Where(item =>
			{
				return AttributeMeetsCondition(item, condition);
			}).ToArray();
		}

		/// <summary>
		/// Resolves by non nullable.
		/// </summary>
		private ProfileAttribute[] ResolveByNonNullable(IEnumerable<ProfileAttribute> currentCandidates)
		{
			return currentCandidates.Where(item => item.Field.AllowsNull == false).ToArray();
		}

		/// <summary>
		/// Resolves by highest uniqueness.
		/// </summary>
		private ProfileAttribute[] ResolveByHighestUniqueness(IEnumerable<ProfileAttribute> currentCandidates)
		{
			var candidateArr = currentCandidates.ToArray();
			// Every candidate sharing the top distinct count is kept, so ties survive; counts 10,
			// 25, 25 leave the two 25s.
			var max = candidateArr.Max(item => item.Counts.DistinctCount);
			return candidateArr.Where(item => item.Counts.DistinctCount == max).ToArray();
		}

		private bool AttributeMeetsCondition(ProfileAttribute attribute, MultipleCandidateKeyResolution resolution)
		{
			var contextInterpreter = BuildRuntimeInterpreter(attribute);
			// The compiled expression's result is cast to bool, so a condition must evaluate to a
			// boolean.
			return (bool)resolution.ResolutionExpression.Run(contextInterpreter);
		}

		private void CompileExpressions()
		{
			var meta = BuildContextMeta();
			var interpreter = new NetInterpreter(meta);

			Options.MultipleCandidateKeyResolutions
				.Where(item => item.ResolutionType == MultipleCandidateKeyResolutionType.AttributeMeetsCondition)
				.ForEach(resolution =>
				{
					// An expression already set is kept, so options reused across instances are
					// compiled once; empty text is skipped and matches the skip in Resolve.
					if (resolution.ResolutionExpression != null || string.IsNullOrEmpty(resolution.ResolutionCondition))
						return;

					resolution.ResolutionExpression = new Expression(resolution.ResolutionCondition, false);
					resolution.ResolutionExpression.Initialize(interpreter);
				});
		}

		private RuntimeInterpreter BuildRuntimeInterpreter(ProfileAttribute attribute)
		{
			// The context values set below must use the same element names as this schema, which
			// the expressions were compiled against.
			var meta = BuildContextMeta();

			var context = new CDataObject(meta);
			context.SetValue("EntityName", attribute.Entity.Name);
			context.SetValue("AttributeName", attribute.Name);
			// The database type goes in as its string name, matching the String element declared
			// for AttributeType.
			context.SetValue("AttributeType", attribute.Field.CoreDbType.ToString());
			context.SetValue("AttributeSize", attribute.Field.Length);
			context.SetValue("AttributeAllowsNull", attribute.Field.AllowsNull);

			return new(context);
		}

		public static MetaObject BuildContextMeta()
		{
			var meta = new MetaObject("PrimaryKeyOptions");
			meta.AddElement("EntityName", DataType.String);
			meta.AddElement("AttributeName", DataType.String);
			meta.AddElement("AttributeType", DataType.String);
			meta.AddElement("AttributeSize", DataType.Integer);
			meta.AddElement("AttributeAllowsNull", DataType.Boolean);
			return meta;
		}
	}
}
