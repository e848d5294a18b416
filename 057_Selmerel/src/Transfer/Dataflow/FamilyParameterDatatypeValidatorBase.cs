/*
 * Chooses a dependent-variable type check by the generalized linear model's family parameter.
 * Gaussian and Gamma accept Integer or Real, Binomial accepts Integer or Boolean, and Poisson
 * accepts Integer only; a failure adds one error. The validators derive from
 * DataflowItemDataAnalytics in order to use IsNumericField, so building one also runs that class's
 * constructor and fetches a meta builder.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

public abstract class FamilyParameterDatatypeValidatorBase : DataflowItemDataAnalytics
{
    protected DataflowItemDataGeneralizedLinearModel ItemData;

    /// <summary>
    /// Implementations add at most one error under name and return nothing, so callers read the
    /// verifier to learn the outcome.
    /// </summary>
    public abstract void Validate(string name, FlowDocumentVerifier verifier, RecordField field);

    public FamilyParameterDatatypeValidatorBase(DataflowItemDataGeneralizedLinearModel itemData)
    {
        ItemData = itemData;
    }

    /// <summary>
    /// Builds a new validator on every call; any family without a case throws
    /// CPNotYetImplementedException.
    /// </summary>
    public static FamilyParameterDatatypeValidatorBase GetValidator(DataflowItemDataGeneralizedLinearModel itemData)
    {
        FamilyParameterDatatypeValidatorBase validator;
        switch (itemData.FamilyParam)
        {
            case FamilyParameter.Gaussian:
                validator = new GaussianFamilyParameterDatatypeValidator(itemData);
                break;

            case FamilyParameter.Binomial:
                validator = new BinomialFamilyParameterDatatypeValidator(itemData);
                break;

            case FamilyParameter.Poisson:
                validator = new PoissonFamilyParameterDatatypeValidator(itemData);
                break;

            case FamilyParameter.Gamma:
                validator = new GammaFamilyParameterDatatypeValidator(itemData);
                break;

            default:
                throw new CPNotYetImplementedException();
        }

        return validator;
    }
}

internal class GaussianFamilyParameterDatatypeValidator : FamilyParameterDatatypeValidatorBase
{
    public GaussianFamilyParameterDatatypeValidator(DataflowItemDataGeneralizedLinearModel itemData) : base(
        itemData)
    {
    }

    public override void Validate(string name, FlowDocumentVerifier verifier, RecordField field)
    {
        // Uses IsNumericField, so a String, Date or Boolean dependent is rejected.
        if (IsNumericField(field) == false)
        {
            verifier.AddError(name, Localizable.Messages.DependentCannotBeStringGaussian.Text);
        }
    }
}

internal class BinomialFamilyParameterDatatypeValidator : FamilyParameterDatatypeValidatorBase
{
    public BinomialFamilyParameterDatatypeValidator(DataflowItemDataGeneralizedLinearModel itemData) :
        base(itemData)
    {
    }

    public override void Validate(string name, FlowDocumentVerifier verifier, RecordField field)
    {
        // Accepts Integer and Boolean; Real is rejected.
        if (field.DataType != DataType.Integer && field.DataType != DataType.Boolean)
        {
            verifier.AddError(name, Localizable.Messages.DependentCanBeIntegerOrBooleanBinomial.Text);
        }
    }
}

internal class PoissonFamilyParameterDatatypeValidator : FamilyParameterDatatypeValidatorBase
{
    public PoissonFamilyParameterDatatypeValidator(DataflowItemDataGeneralizedLinearModel itemData) : base(
        itemData)
    {
    }

    public override void Validate(string name, FlowDocumentVerifier verifier, RecordField field)
    {
        // Accepts only Integer; Real is rejected.
        if (field.DataType != DataType.Integer)
        {
            verifier.AddError(name, Localizable.Messages.DependentVariableShouldBeIntegerPoisson.Text);
        }
    }
}

internal class GammaFamilyParameterDatatypeValidator : FamilyParameterDatatypeValidatorBase
{
    public GammaFamilyParameterDatatypeValidator(DataflowItemDataGeneralizedLinearModel itemData) : base(
        itemData)
    {
    }

    public override void Validate(string name, FlowDocumentVerifier verifier, RecordField field)
    {
        // Same numeric test as Gaussian, with the message for the Gamma family.
        if (IsNumericField(field) == false)
        {
            verifier.AddError(name, Localizable.Messages.DependentCannotBeStringGamma.Text);
        }
    }
}
