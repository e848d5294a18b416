/*
 * Stores and retrieves users by name, id, email or filter, and saves or deletes them.
 */
namespace Selmerel.Core;

public interface IAuthPersister 
{
    User GetUser(string name);
    User GetUser(long userId);
    void SaveUser(User user);
    User LoadUser(long id);
    User[] LoadUsers(UserQueryFilter filter);
    void DeleteUser(long id);
    User GetUserByEmail(string email);
}
