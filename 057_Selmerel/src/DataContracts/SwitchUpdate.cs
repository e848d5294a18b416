/*
 * Value type recording a rename as an old name and a new name, both set by its constructor.
 */
namespace Selmerel.DataContracts
{
    public struct SwitchUpdate
    {
        public string OldName { get; set; }
        public string NewName { get; set; }

        public SwitchUpdate(string oldName, string newName)
        {
            OldName = oldName;
            NewName = newName;
        }
    }
}
