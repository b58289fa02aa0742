/*
 * Contract for starting and stopping the Reiss app; starting can be awaited, stopping cannot.
 */
using System.Threading.Tasks;

namespace Plugin.App.Interfaces
{
    public interface IReissManaged
    {
        Task RunApp();

        void StopApp();
    }
}
