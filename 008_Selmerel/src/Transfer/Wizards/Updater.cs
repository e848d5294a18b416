/*
 * A delegate for callbacks that take one message string and return nothing.
 */
namespace Selmerel.Transfer.Wizards;

public delegate void UpdateProgressBar(string message);
