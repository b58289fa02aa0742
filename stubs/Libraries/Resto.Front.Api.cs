// Stand-in for iikoFront's plugin API (Resto.Front.Api V7): the host's side, played by this machine and its console.
using System;
using System.Reactive.Disposables;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
    }
}

namespace Resto.Front.Api
{
    public interface ITerminal
    {
        string Name { get; }
    }

    public interface IOperationService
    {
        ITerminal GetHostTerminal();

        IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback);
    }

    public static class PluginContext
    {
        public static IOperationService Operations { get; set; }
    }

    public class FrontOperations : IOperationService
    {
        public ITerminal GetHostTerminal()
        {
            return new Terminal(Environment.MachineName);
        }

        public IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback)
        {
            Console.WriteLine($"Plugins menu: button \"{caption}\" added");
            return Disposable.Create(() => Console.WriteLine($"Plugins menu: button \"{caption}\" removed"));
        }

        private class Terminal : ITerminal
        {
            public Terminal(string name)
            {
                Name = name;
            }

            public string Name { get; }
        }
    }
}
