/*
 * Checks a Point-In-Time table against the hub or link it hangs from and against the satellites
 * connected to it, reporting problems as errors or warnings through the shared verifier. The
 * constructor collects the connected satellites and builds a PointInTimeBuilder from the first
 * connected hub, or from the first link if no hub is found. If that fails, an error is recorded
 * and the builder stays null. Verify then runs three checks in order. The two that need the
 * builder return early when it is null, so a table without a parent gets at most the
 * single-satellite warning from them.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.DataVault;

internal class PointInTimeVerifier : BusinessVaultVerifier
{
    /// <summary>
    /// Stays null when the constructor catches an exception, so every use of Helper has to check
    /// for null first.
    /// </summary>
    private readonly PointInTimeBuilder _helper;

    protected override PointInTimeBuilder Helper => _helper;


    private IEnumerable<DataModelItemDataEntityTable> PitSatellites { get; }

    public PointInTimeVerifier(
        FlowDocumentVerifier verifier,
        DataModelDocument dataModel,
        DataModelItemDataEntityTable pit)
        : base(verifier, dataModel, pit)
    {
        // These are the satellites linked directly to the PIT table in the model. They are later
        // compared with the satellites the builder finds on its own.
        PitSatellites = Traverser.GetConnectedEntities(pit, DataModelEntityType.DvSatellite);

        try
        {
            var hub = Traverser.GetConnectedEntities(pit, DataModelEntityType.DvHub).FirstOrDefault()
                                ?? Traverser.GetConnectedEntities(pit, DataModelEntityType.DvLink).FirstOrDefault();

            // When neither a hub nor a link is connected, this throw is handled by the catch below
            // and does not escape the constructor.
            string action = hub?.Name ?? throw new InvalidOperationException(nameof(action));

            _helper = new PointInTimeBuilder(
                Document,
                action,
                Localizable.Messages.VerifyingDataModelForDeployment.Text,
                pit.Name);
        }
        catch (Exception ex) when (ex is ArgumentException or InvalidOperationException)
        {
            Verifier.AddError(
                Entity.Name,
                $"{ex.Message} {string.Format(Localizable.Messages.DeleteP0AndCreateItAgain.Text, Entity.Name)}");
        }
    }

    public override void Verify()
    {
        VerifyMoreThanOneSatellite();
        VerifyAllSatellitesAreConnected();
        VerifyFields2();
    }

    private void VerifyAllSatellitesAreConnected()
    {
        if (Helper == null)
        {
            return;
        }

        // Example: the builder reports S1, S2 and S3, but the PIT is connected only to S1 and S3.
        // The counts 3 and 2 differ, which gives one error, and S2 then gets an error of its own.
        var linkedSatellites = Helper.Satellites.Select(sat => sat.Name).ToList();

        var satellitesConnectedToPit = PitSatellites.Select(sat => sat.Name).ToList();
        if (linkedSatellites.Count != satellitesConnectedToPit.Count)
        {
            Verifier.AddError(
                Entity.Name,
                $"The number of satellites connected to the hub is not equal to the number of satellites connected to the Point-In-Time table.");
        }

        var satellitesNotConnectedToPit = linkedSatellites.Where(satellite => !satellitesConnectedToPit.Contains(satellite));
        foreach (var notConnectedSat in satellitesNotConnectedToPit)
        {
            Verifier.AddError(
                Entity.Name,
                $"Satellite {notConnectedSat} is not connected to Point-In-Time table.");
        }
    }

    private void VerifyFields2()
    {
        if (Helper == null)
        {
            return;
        }

        // The binding keys of every PIT-connected satellite and of the builder's hub form the set
        // that the PIT's own binding keys are checked against.
        var entitiesToVerify = PitSatellites.Append(Helper.Hub);

        var fields = entitiesToVerify
            .SelectMany(GetBusinessVaultEntityBindingKeys)
            .Select(f => f.Name);
        var exampleFields = Entity.DbFields
            .Where(Helper.IsBindingKey)
            .Select(f => f.Name);

        // These are the PIT binding-key names with no match in that set. Except also collapses
        // repeated names into one.
        var extraFields = exampleFields.Except(fields).ToList();

        if (extraFields.Any())
        {
            Verifier.AddError(
                Entity.Name,
                string.Format(
                    Localizable.Messages.FollowingFieldsAreMissingFromTheP0TableP1.Text,
                    DataModelEntityType.PointInTime.GetDescription(),
                    string.Join(", ", extraFields)));
        }

        // Example: two satellites with one load date field each, one of which also has a
        // multi-active identifier, give 3. A hub with one Checksum field gives 1. The PIT must
        // then have 3 + 1 + 1 = 5 fields.
        var any2 = PitSatellites.Sum(sat => sat.DbFields.Count(f => f.ScdFieldType is ScdFieldType.LoadDateTime or ScdFieldType.MultiActiveIdentifier));
        var any3 = Helper.Hub.DbFields.Count(f => f.ScdFieldType == ScdFieldType.Checksum);

        var correctFieldCount = any2 + any3 + 1;

        if (Entity.DbFields.Count() != correctFieldCount)
        {
            Verifier.AddError(
                Entity.Name,
                $"The PIT Table has {Entity.DbFields.Count()} fields but it's supposed to have {correctFieldCount} fields. Please refresh the PIT table");
        }
    }

    private void VerifyMoreThanOneSatellite()
    {
        // This fires with zero or one connected satellite. It only adds a warning, so the other
        // checks still run.
        if (PitSatellites.Count() > 1)
        {
            return;
        }

        Verifier.AddWarning(
            Entity.Name,
            Localizable.Messages.PiTP0IsOnlyRequiredWithMoreThanOneSatellite.Text,
            Entity.Name);
    }
}
