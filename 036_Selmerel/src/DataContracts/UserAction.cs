/*
 * Passed to SaveOrUpdateUserAsync to choose between saving and updating.
 */
namespace Selmerel.DataContracts;

public enum UserAction
{
    Save,
    Update
}
