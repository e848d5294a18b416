/*
 * Walks an EDI message definition tree and records each rule violation in a VerificationContext
 * rather than throwing. Verify(EdiMessage) recurses through composites and checks each node's name
 * and occurrence bounds. It then follows segment references into segments, and on into element and
 * composite element references, loading each definition from the EdiPersister and storing it back
 * on its reference. Header and trailer checks run only after the whole tree has been walked. Load
 * exceptions become messages, so one bad reference does not stop the rest of the walk.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Edi
{
	public class EdiVerifier
	{
		private readonly EdiPersister Persister;
		private readonly IEdiDialectProvider Provider;
		/// <summary>
		/// Passed to every segment load; element and composite element loads take no version.
		/// </summary>
		private readonly string Version;

		public EdiVerifier(string dialect, string version, string customRepositoryPath)
		{
			Version = version;
			// The persister and the dialect provider are built from the same dialect string. The
			// provider supplies the header and trailer segment names and the allowed data type
			// codes used below.
			Persister = new EdiPersister(dialect, version, customRepositoryPath);
			Provider = EdiDialectProvider.Create(dialect);
		}

		/// <summary>
		/// Verifies the meta rules on the given EdiMessage object.
		/// </summary>
		/// <param name="message">EdiMessage object to verify.</param>
		/// <param name="context">Verification context</param>
		public void Verify(EdiMessage message, VerificationContext context)
		{
			// The tree walk runs first, so nested problems are reported before header and trailer
			// messages. As a side effect it fills Segment, Element and CompositeElement on the
			// references it visits.
			VerifyComposite(message, context);
			VerifyHeaderAndTrailerSegments(message, context);
		}

		private void VerifyHeaderAndTrailerSegments(EdiMessage message, VerificationContext context)
		{
			// Fewer than two top-level nodes cannot hold both a header and a trailer, so the
			// positional checks are skipped.
			if (message.Nodes.Count < 2)
			{
				context.AddMessage(Localizable.Messages.TransactionSetHasInsufficientNumberOfSegments.Text);
				return;
			}

			//	(2) check for transaction set header and trailer nodes
			var header = message.Nodes[0];
			// The first node must be a segment reference named after the dialect's
			// start-transaction segment, with MaxOccurs not above 1 and at least two elements. For
			// example, a header with MaxOccurs 2 is reported.
			if (!(header is EdiSegmentRef)
				|| header.Name != Provider.StartTransaction
				|| header.MaxOccurs > 1
				|| ((EdiSegmentRef) header).Elements.Count < 2)
			{
				context.AddMessage(string.Format(Localizable.Messages.TransactionHeaderSegmentP0IsEitherMissingOrInvalid.Text, Provider.StartTransaction));
			}

			// The last node gets the same rules against the end-transaction name. With exactly two
			// nodes, these two checks cover the whole message.
			var st = message.Nodes[message.Nodes.Count - 1];
			if (!(st is EdiSegmentRef)
				|| st.Name != Provider.EndTransaction
				|| st.MaxOccurs > 1
				|| ((EdiSegmentRef) st).Elements.Count < 2)
			{
				context.AddMessage(string.Format(Localizable.Messages.TransactionTrailerSegmentP0IsEitherMissingOrInvalid.Text, Provider.EndTransaction));
			}
		}

		private void VerifyComposite(EdiComposite composite, VerificationContext context)
		{
			// Each node gets the generic name and occurrence checks before it is descended into,
			// so a composite's own problems are listed before its children's.
			foreach (EdiNodeMeta node in composite.Nodes)
			{
				VerifyNode(node, context);

				// if node is EdiComposite, recurse further
				if (node is EdiComposite)
				{
					VerifyComposite(node as EdiComposite, context);
				}
				else if (node is EdiSegmentRef) // else node is segment which needs to be verified against EDI rules
				{
					// Segment references take the load-and-verify path; other node kinds get only
					// the generic checks.
					Verify(node as EdiSegmentRef, context);
				}

			}
		}

		/// <summary>
		/// The checks are independent, so one node can yield several messages. For example,
		/// MinOccurs 3 with MaxOccurs 2 fails only the last rule, and MaxOccurs -1 skips that rule
		/// because only positive maxima are compared.
		/// </summary>
		private void VerifyNode(EdiNodeMeta node, VerificationContext context)
		{
			//	(1) valid name
			//	(2) minOccurs >= 0
			//	(3) maxOccurs != 0
			//	(4) maxOccurs >= minOccurs OR maxOccurs == -1
			if (!Common.IsValidName(node.Name))
			{
				context.AddMessage(Localizable.Messages.NodeNameP0IsInvalid.Text, node.Name);
			}

			if (node.MinOccurs < 0)
			{
				context.AddMessage("{0} : Min Occurs must be zero or a positive integer.", node.Name);
			}

			if (node.MaxOccurs == 0)
			{
				context.AddMessage("{0} : Max Occurs cannot be zero.", node.Name);
			}

			if (node.MaxOccurs > 0 && node.MaxOccurs < node.MinOccurs)
			{
				context.AddMessage("{0} : Max Occurs must be equal or greater than Min Occurs or -1 for unlimited.", node.Name);
			}
		}

		private void Verify(EdiSegmentRef segmentRef, VerificationContext context)
		{
			// A reference with a blank dictionary item name cannot be loaded, so nothing beneath
			// it is checked.
			if (String.IsNullOrWhiteSpace(segmentRef.DictionaryItemName))
			{
				context.AddMessage(Localizable.Messages.SegmentReferenceP0MustReferToAValidSegment.Text, segmentRef.Name);
				return;
			}

			// References whose Repository is Composite are neither loaded nor verified further.
			if (segmentRef.Repository == EdiRepositoryType.Composite)
			{
				return;
			}

			LoadSegment(segmentRef, context);

			// If the load threw, Segment keeps whatever it held before. A non-null segment is then
			// checked for its elements and its validation rules.
			if (segmentRef.Segment != null)
			{
				Verify(segmentRef.Segment, context);
			}
		}

		private void LoadSegment(EdiSegmentRef segmentRef, VerificationContext context)
		{
			try
			{
				// The loaded definition is stored on the reference, so verifying changes the tree
				// being inspected.
				segmentRef.Segment = Persister.LoadSegment(segmentRef.DictionaryItemName, Version, segmentRef.Repository);
			}
			catch (Exception ex)
			{
				// Any exception is turned into a message naming the dictionary item and giving the
				// exception text.
				context.AddMessage(string.Format(Localizable.Messages.ErrorLoadingSegmentP0FromRepository_P1.Text,
					segmentRef.DictionaryItemName, ex.Message));
			}
		}

		public void Verify(EdiSegment segment, VerificationContext context)
		{
			VerifyElements(segment, context);
			VerifyValidationRules(segment, context);
		}

		private void VerifyValidationRules(EdiSegment segment, VerificationContext context)
		{
			for (int i = 0; i < segment.Validations.Count; i++)
			{
				VerifyValidationRules(segment, i, context);
			}
		}

		private void VerifyValidationRules(EdiSegment segment, int index, VerificationContext context)
		{
			var validationRule = segment.Validations[index];

			// Having fewer than two elements is reported, but the names the condition does list
			// are still checked. The index in messages is the zero-based position in Validations.
			if (validationRule.ElementNames.Count < 2)
			{
				context.AddMessage(Localizable.Messages.ConditionP0OfSegmentP1MustSpecifyAtLeastTwoElements.Text, index, segment.Name);
			}

			foreach (var elementName in validationRule.ElementNames)
			{
				// Names are looked up in the segment's own node collection. A missing name and a
				// name that resolves to something other than a plain element reference give
				// different messages.
				if (!segment.Nodes.Contains(elementName))
				{
					context.AddMessage(Localizable.Messages.ConditionP0OfSegmentP1RefersToElementP2WhichDoesNotExistInTheSegment.Text, index, segment.Name, elementName);
				}
				else if (!(segment.Nodes[elementName] is EdiElementRef))
				{
					context.AddMessage(Localizable.Messages.ConditionP0OfSegmentP1RefersToACompositeElementP2WhichIsNotAllowed.Text, index, segment.Name, elementName);
				}
			}
		}

		private void VerifyElements(EdiNodeMeta node, VerificationContext context)
		{
			
			// Children are dispatched by runtime type: plain element references to one overload,
			// everything else to the composite element reference overload.
			foreach (var element in node.Nodes)
			{
				if (element is EdiElementRef)
				{
					Verify(element as EdiElementRef, context);
				}
				else
				{
					Verify(element as EdiCompositeElementRef, context);
				}
				
			}
		}

		private void Verify(EdiCompositeElementRef compositeElementRef, VerificationContext context)
		{
			// Unlike segment references, whose names are checked in VerifyNode, element-level
			// references check their own names here. Each of these checks stops at the first
			// failure.
			if (!Common.IsValidName(compositeElementRef.Name))
			{
				context.AddMessage(Localizable.Messages.CompositeElementReferenceNameP0IsInvalid.Text, compositeElementRef.Name);
				return;
			}

			if (String.IsNullOrWhiteSpace(compositeElementRef.DictionaryItemName))
			{
				context.AddMessage(Localizable.Messages.CompositeElementReferenceP0MustReferToAValidElement.Text, compositeElementRef.Name);
				return;
			}

			if (compositeElementRef.Repository == EdiRepositoryType.Composite)
			{
				return;
			}

			LoadCompositeElement(compositeElementRef, context);

			if (compositeElementRef.CompositeElement != null)
			{
				// A composite element is verified by running VerifyElements over its children, so
				// nested references follow the same load-and-check path.
				Verify(compositeElementRef.CompositeElement, context);
			}
		}

		private void LoadCompositeElement(EdiCompositeElementRef elementRef, VerificationContext context)
		{
			try
			{
				elementRef.CompositeElement = Persister.LoadCompositeElement(elementRef.DictionaryItemName, elementRef.Repository);
			}
			catch (Exception ex)
			{
				context.AddMessage(string.Format(Localizable.Messages.ErrorLoadingSegmentP0FromRepository_P1.Text,
					elementRef.DictionaryItemName, ex.Message));
			}
		}

		public void Verify(EdiCompositeElement element, VerificationContext context)
		{
			VerifyElements(element, context);
		}

		private void Verify(EdiElementRef elementRef, VerificationContext context)
		{
			if (!Common.IsValidName(elementRef.Name))
			{
				context.AddMessage(Localizable.Messages.ElementReferenceNameP0IsInvalid.Text, elementRef.Name);
				return;
			}

			if (String.IsNullOrWhiteSpace(elementRef.DictionaryItemName))
			{
				context.AddMessage(Localizable.Messages.ElementReferenceP0MustReferToAValidElement.Text, elementRef.Name);
				return;
			}

			if (elementRef.Repository == EdiRepositoryType.Composite)
			{
				return;
			}

			LoadElement(elementRef, context);

			if (elementRef.Element != null)
			{
				Verify(elementRef.Element, context);
			}
		}

		public void Verify(EdiElement element, VerificationContext context)
		{
			// Each negative length is reported on its own. The min-greater-than-max test runs only
			// when both lengths are non-zero. For example, Min 5 with Max 3 is reported, but Min 5
			// with Max 0 is not.
			if (element.MaxLength < 0)
			{
				context.AddMessage(Localizable.Messages.ElementP0MaxLengthIsLessThanZero_OnlyPositiveIntegersAreAllowed.Text, element.Name);
			}
			
			if (element.MinLength < 0)
			{
				context.AddMessage(Localizable.Messages.ElementP0MinLengthIsLessThanZero_OnlyPositiveIntegersAreAllowed.Text, element.Name);
			}

			if (element.MinLength != 0 && element.MaxLength != 0 && element.MinLength > element.MaxLength)
			{
				context.AddMessage(Localizable.Messages.ElementP0MinLengthIsGreaterThanMaxLength.Text, element.Name);
			}

			// Non-blank MinValue and MaxValue must be valid for the system type mapped from the
			// element's data type; blank bounds skip this test.
			var minDataType = element.DataType.GetSystemType();

			if (!String.IsNullOrWhiteSpace(element.MinValue)
				&& !ValueConverter.IsValueValidForType(element.MinValue, minDataType))
			{
				context.AddMessage(Localizable.Messages.ElementP0MinValueP1IsNotValidForDataTypeP2.Text, 
					element.Name, element.MinValue, element.EdiDataType);
			}

			var maxDataType = element.DataType.GetSystemType();

			if (!String.IsNullOrWhiteSpace(element.MaxValue)
				&& !ValueConverter.IsValueValidForType(element.MaxValue, maxDataType))
			{
				context.AddMessage(Localizable.Messages.ElementP0MaxValueP1IsNotValidForDataTypeP2.Text,
					element.Name, element.MaxValue, element.EdiDataType);
			}

			// A blank data type stops before the dialect lookup; the value-bound checks above have
			// already run by then.
			if (String.IsNullOrWhiteSpace(element.EdiDataType))
			{
				context.AddMessage(Localizable.Messages.ElementP0DoesNotHaveADataType.Text, element.Name);
				return;
			}

			// The data type code must appear in the dialect provider's DataTypes list.
			if (!Provider.DataTypes.Contains(element.EdiDataType))
			{
				context.AddMessage(Localizable.Messages.ElementP0DataTypeP1IsInvalid.Text, element.Name, element.EdiDataType);
			}
		}

		private void LoadElement(EdiElementRef elementRef, VerificationContext context)
		{
			try
			{
				elementRef.Element = Persister.LoadElement(elementRef.DictionaryItemName, elementRef.Repository);
			}
			catch (Exception ex)
			{
				context.AddMessage(string.Format(Localizable.Messages.ErrorElementSegmentP0FromRepository_P1.Text,
					elementRef.DictionaryItemName, ex.Message));
			}
		}
	}
}
