using System;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;

namespace Selmerel.ApiFramework.Services
{
    /// <summary>
    /// Expiration, NotBefore and IssuedAt are computed on every read, so two reads a moment apart
    /// can differ. With ValidFor of 120 minutes, a read at 10:00 UTC gives an Expiration of 12:00.
    /// </summary>
    public class JwtIssuerOptions
{
    /// <summary>
    /// Gets or sets the issuer.
    /// </summary>
    /// <value>
    /// The issuer.
    /// </value>
    public string Issuer { get; set; }

    /// <summary>
    /// Gets or sets the subject.
    /// </summary>
    /// <value>
    /// The subject.
    /// </value>
    public string Subject { get; set; }

    /// <summary>
    /// Gets or sets the audience.
    /// </summary>
    /// <value>
    /// The audience.
    /// </value>
    public string Audience { get; set; }

    /// <summary>
    /// Gets the expiration time as a <see cref="DateTime"/> object.
    /// </summary>
    public DateTime Expiration => IssuedAt.Add(ValidFor);

    /// <summary>
    /// Gets because not before is always the current time.
    /// </summary>
    /// <value>
    /// The not before.
    /// </value>
    public DateTime NotBefore => DateTime.UtcNow;

    /// <summary>
    /// Gets the time when a token is issued.
    /// </summary>
    /// <value>
    /// The Issued at.
    /// </value>
    public DateTime IssuedAt => DateTime.UtcNow;

    /// <summary>
    /// Gets or sets the valid for.
    /// </summary>
    /// <value>
    /// The valid for.
    /// </value>
    public TimeSpan ValidFor { get; set; } = TimeSpan.FromMinutes(120);

    /// <summary>
    /// Gets the jti generator.
    /// </summary>
    /// <value>
    /// The jti generator.
    /// </value>
    public Func<Task<string>> JtiGenerator => () =>
        Task.FromResult(Guid.NewGuid().ToString());

    /// <summary>
    /// Gets or sets the signing credentials.
    /// </summary>
    /// <value>
    /// The signing credentials.
    /// </value>
    public SigningCredentials SigningCredentials { get; set; }
}
}
