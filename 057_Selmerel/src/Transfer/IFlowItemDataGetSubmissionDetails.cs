/*
 * Extends the submission base, which already carries a submission id and portal connection, with
 * descriptive fields of one submitted file: type, name, mapping, status, size, people,
 * organization, notes, channel and dialect.
 */
using System;

namespace Selmerel.Transfer;

public interface IFlowItemDataGetSubmissionDetails : IFlowItemDataSubmissionBase
{
    #region Properties

    long      FileTypeID         { get; set; }
    string    FileName           { get; set; }
    /// <summary>
    /// Nullable, so a submission may carry no mapping id.
    /// </summary>
    long?     MappingId          { get; set; }
    /// <summary>
    /// Status is a raw integer; StatusDescription beside it holds its text form.
    /// </summary>
    int       Status             { get; set; }
    string    StatusDescription  { get; set; }
    /// <summary>
    /// Nullable, so a missing last action time is represented without a default date.
    /// </summary>
    DateTime? LastActionDtTm     { get; set; }
    string    FileIdentifier     { get; set; }
    long      FileSize           { get; set; }
    string    FileType           { get; set; }
    string    FileTypeSummary    { get; set; }
    string    CreatedByName      { get; set; }
    string    UpdatedByName      { get; set; }
    /// <summary>
    /// Unlike the nullable OrganizationID in the user details contract, this one is a plain long
    /// and always has a value.
    /// </summary>
    long      OrganizationID     { get; set; }
    string    OrganizationName   { get; set; }
    string    Notes              { get; set; }
    string    Channel            { get; set; }
    string    EmailResponseTo    { get; set; }
    int       EdiDialectInd      { get; set; }
    string    UserId             { get; set; }

    #endregion
}
