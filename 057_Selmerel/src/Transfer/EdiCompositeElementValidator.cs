/*
 * Validates one composite element of a parsed EDI segment and adds the results to the segment's
 * error object. A repeating composite is checked once per repetition, then against its repetition
 * limits. Each value first gets composite-level checks: required, not used, and component count. A
 * non-empty value then has each child validated, simple elements through EdiElementValidator and
 * nested composites through the same checks plus per-subcomponent validation. Every processed
 * value adds its error object, whether or not an error code was set.
 */
using System;
using System.Linq;
using Selmerel.Edi;

namespace Selmerel.Transfer
{
	public class EdiCompositeElementValidator
	{
		readonly EdiReaderWriterOptions Options;

		private EdiValidationSettings Validations => Options.Validation;

		public EdiCompositeElementValidator(EdiReaderWriterOptions options) => Options = options;

		public void ProcessCompositeElement(EdiSegmentError sv, EdiSegmentObject segment, EdiCompositeElementRef node)
		{
			if (node.IsCollection)
			{
				ProcessCompositeElementCollection(sv, segment, node);
				return;
			}

			ProcessCompositeElementValues(sv, segment, node);
		}

		private void ProcessCompositeElementCollection(EdiSegmentError sv, EdiSegmentObject segment, EdiCompositeElementRef node)
		{
			// Repetitions sit in segment.Children at the node's IndexInOwnCollection and are
			// validated by position.
			var list = segment.Children[node.IndexInOwnCollection];

			for (int compositeRepetition = 0; compositeRepetition < list.Count; compositeRepetition++)
			{
				ProcessCompositeElementValues(sv, segment, node, compositeRepetition);
			}

			// MaxOccurs of zero disables the upper check. Example: MaxOccurs 3 with 5 repetitions
			// adds one error for the whole composite and skips the minimum check.
			if (Validations.ValidateMaxLoopCount && node.MaxOccurs > 0 && list.Count > node.MaxOccurs)
			{
				AddCompositeError(sv, node, EdiElementSyntaxErrorCode.TooManyRepetitionsInCompositeDataElement);
				return;
			}

			// Example: MinOccurs 2 with one repetition adds a count error when the setting is on.
			if (Validations.ValidateMinLoopCount && list.Count < node.MinOccurs)
			{
				AddCompositeError(sv, node, EdiElementSyntaxErrorCode.MoreThanTheMinimumNumberOfCompositeRepeatingElementsPresent);
			}
		}

		/// <summary>
		/// Returns true only when it recorded an error. An empty optional value, or required
		/// checking turned off, returns false.
		/// </summary>
		bool ValidateRequired(string rawValue, EdiCompositeElementRef compositeElementRef, EdiElementErrorBase compositeError)
		{
			if (!string.IsNullOrEmpty(rawValue)) return false;

				if (!compositeElementRef.IsRequired || !Validations.ValidateRequired) return false;
					compositeError.SetError(EdiElementSyntaxErrorCode.MandatoryDataElementMissing);
				return true;
		}

		/// <summary>
		/// Only the NotUsed flag and the setting decide; the value itself is not examined.
		/// </summary>
		bool ValidateNotUsed(string rawValue, EdiCompositeElementRef compositeElementRef, EdiElementErrorBase compositeError)  
		{
			if (!compositeElementRef.NotUsed || !Validations.ValidateNotUsedElements) return false;

				compositeError.SetError(EdiElementSyntaxErrorCode.DataElementNotUsed);
				return true;
		}

		bool ValidateComponentCount(string rawValue, EdiCompositeElementRef compositeElementRef, EdiElementErrorBase compositeError)
		{
			// Only the first separator character is used. Example: "A:B:C" gives three components,
			// exceeding two child nodes. A trailing separator counts too: "A:B:" also gives three.
			var components = rawValue.Split(Options.ComponentSeparator[0]);

			if (components.Length <= compositeElementRef.Nodes.Count) return false;
			compositeError.SetError(EdiElementSyntaxErrorCode.TooManyDataElements);
			return true;
		}

		/// <summary>
		/// Checks stop early: a missing required value ends them, an empty optional value passes,
		/// and a not-used value skips component counting.
		/// </summary>
		void ProcessCompositeLevelValidations(string rawValue, EdiCompositeElementRef compositeElementRef, EdiElementErrorBase compositeError)
		{
			if (ValidateRequired(rawValue, compositeElementRef, compositeError)) return;
			if (string.IsNullOrEmpty(rawValue)) return;
			if (ValidateNotUsed(rawValue, compositeElementRef, compositeError)) return;
			ValidateComponentCount(rawValue, compositeElementRef, compositeError);
		}

		void ProcessComponentCompositeElementValues(ref EdiComponentElementError componentError, EdiSegmentObject segment,
			EdiCompositeElementRef compositeElementRef, EdiCompositeElementRef compRefNode, int elementRepetitionIndex = 0)
		{
			var componentValue = segment.GetRawValue(compRefNode.Index, compositeElementRef, elementRepetitionIndex);
			// Through ref, this error replaces the caller's placeholder, so the caller adds this
			// object.
			componentError = CreateComponentCompositeError(compRefNode, componentValue);

			ProcessCompositeLevelValidations(componentValue, compRefNode, componentError);

			if (string.IsNullOrEmpty(componentValue)) return;

			foreach (var compRefChild in compRefNode.Nodes)
			{
				if (compRefChild is EdiElementRef elementRef)
				{
					// Passing compRefNode lets the element validator address subcomponents inside
					// this component at the same repetition.
					var subCompError = ProcessElementValue(segment, elementRef, compositeElementRef, elementRepetitionIndex,
						compRefNode) as EdiSubComponentElementError;

					componentError.AddSubComponentError(subCompError);
				}
			}
		}

		void ProcessCompositeElementValues(EdiSegmentError sv, EdiSegmentObject segment, EdiCompositeElementRef compositeElementRef, int elementRepetitionIndex = 0)
		{
			// A null enclosing composite reads the whole composite value at this repetition.
			var rawValue = segment.GetRawValue(compositeElementRef.Index, null, elementRepetitionIndex);
			var compositeError = CreateCompositeError(compositeElementRef, elementRepetitionIndex, rawValue);
			ProcessCompositeLevelValidations(rawValue, compositeElementRef, compositeError);
			
			if (!string.IsNullOrEmpty(rawValue))
			{
				foreach (var compRefChild in compositeElementRef.Nodes)
				{
					// The placeholder stays for children that are neither element nor composite
					// refs, so every child adds a component error.
					var componentError = new EdiComponentElementError(compRefChild);

					if (compRefChild is EdiElementRef elementRef)
					{
						componentError = ProcessElementValue(segment, elementRef, compositeElementRef, elementRepetitionIndex) as EdiComponentElementError;
					}
					else if (compRefChild is EdiCompositeElementRef compCompositeElementRef)
					{
						ProcessComponentCompositeElementValues(ref componentError, segment, compositeElementRef, compCompositeElementRef,
							elementRepetitionIndex);
					}

					compositeError.AddComponentError(componentError);
				}
			}

			sv.AddElementError(compositeError);
		}

		private EdiElementErrorBase ProcessElementValue(EdiSegmentObject segment, EdiElementRef elementRef,
			EdiCompositeElementRef compositeElement = null, int repetition = -1,
			EdiCompositeElementRef subCompElementRef = null)
		{
			// A new validator is built per value from the same options.
			var elementValidator = new EdiElementValidator(Options);
			return elementValidator.ProcessElementValue(segment, elementRef, compositeElement, repetition, subCompElementRef);
		}

		static void AddCompositeError(EdiSegmentError sv, EdiCompositeElementRef compositeElementRef, EdiElementSyntaxErrorCode errorCode, string value = null)
		{
			// Count errors use repetition index -1, unlike the per-repetition errors created in
			// CreateCompositeError.
			var compositeError = new EdiElementError(compositeElementRef, -1, value);
			compositeError.SetError(errorCode);
			sv.AddElementError(compositeError);
		}

		private static EdiElementError CreateCompositeError(EdiCompositeElementRef compositeElementRef, int elementRepeatitionIndex, string value = null)
		{
			var compositeError = new EdiElementError(compositeElementRef, elementRepeatitionIndex, value);
			return compositeError;
		}

		private static EdiComponentElementError CreateComponentCompositeError(EdiCompositeElementRef @ref, string value)
		{
			return new EdiComponentElementError(@ref, value);
		}
	}
}
