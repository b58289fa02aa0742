using System.Reactive.Subjects;

namespace Plugin.App.EventHandlers
{
    /// <summary>
    /// Subject keeps no last value: a subscriber gets only values sent after it subscribes.
    /// </summary>
    public static class RxHandlers
    {
        /// <summary>
        /// true - приложение Reiss запущено, false - остановлено
        /// </summary>
        public static readonly Subject<bool> RunReissApp = new Subject<bool>();
    }
}
