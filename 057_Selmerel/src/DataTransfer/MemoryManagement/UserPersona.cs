/*
 * Persisted UserPersonas row holding free-form text for a user's preferences, demographics,
 * personality traits and communication style, none of which is required. It also holds a UTC
 * last-updated time set when the object is constructed.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server.Chat;

namespace Selmerel.DataTransfer.MemoryManagement;
[PersistableTable(TableName = "UserPersonas")]
public class UserPersona : IEntity
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid Id { get; set; } = Guid.NewGuid();

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string UserId { get; set; } = string.Empty;

    [PersistableColumn]
    public string Preferences { get; set; }

    [PersistableColumn]
    public string Demographics { get; set; }

    [PersistableColumn]
    public string PersonalityTraits { get; set; }

    [PersistableColumn]
    public string CommunicationStyle { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public DateTime LastUpdated { get; set; } = DateTime.UtcNow;
}
