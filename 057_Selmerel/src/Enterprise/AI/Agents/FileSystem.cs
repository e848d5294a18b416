/*
 * Declares a FileSystem class that has no members or behaviour.
 */
namespace Enterprise.AI.Agents;

public class FileSystem
{
}
