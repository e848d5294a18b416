/*
 * Starts a FlaskService on a thread-pool task and returns without waiting.
 */
using System.Threading.Tasks;

namespace Selmerel.Transfer;

public static class FlaskServiceStarter
{
    public static void Start()
    {
        Task.Run(() =>
        {
            FlaskService flaskService = new FlaskService();
            flaskService.Start();
        });
    }
}
