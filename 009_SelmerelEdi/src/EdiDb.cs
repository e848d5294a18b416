/*
 * Declares an internal EdiDb type whose CreateDb takes a file path.
 */
namespace Selmerel.Edi
{
    class EdiDb
    {
        public void CreateDb(string filePath)
        {
        
        }
    }
}
