/*
 * Turns start and stop into values on the shared RxHandlers.RunReissApp subject, true from RunApp
 * and false from StopApp; RunApp returns an already completed task.
 */
using System.Threading.Tasks;
using Plugin.App.EventHandlers;
using Plugin.App.Interfaces;

namespace Plugin.App.Services
{
    public class ReissManaged : IReissManaged
    {
        public Task RunApp()
        {
            RxHandlers.RunReissApp.OnNext(true);

            return Task.CompletedTask;
        }

        public void StopApp()
        {
            RxHandlers.RunReissApp.OnNext(false);
        }
    }
}
