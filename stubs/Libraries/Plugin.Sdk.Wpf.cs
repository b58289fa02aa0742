// Stand-in for the plugin SDK's WPF part (Plugin.Sdk.Wpf): the container, the controls, the dialogs and the window that routes to the plugin's view.
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Views;
using ReactiveUI;
using Resto.Front.Api.UI;

namespace Plugin.Sdk.Wpf
{
    public static class PluginContext
    {
        public static IContainer Container { get; set; }
    }

    public class ResourceService
    {
        public void SetTheme(ResourceDictionary resources)
        {
        }
    }
}

namespace Plugin.Sdk.Wpf.Controls
{
    public class TouchInputWithDescription : TextBox
    {
    }

    public class WaitBorder : Border
    {
    }
}

namespace Plugin.Sdk.Wpf.Converters
{
    /// <summary>
    /// A conversion hint for ReactiveUI's bindings of bool to Visibility.
    /// </summary>
    public class BoolToVisibilityConverter
    {
    }
}

namespace Plugin.Sdk.Wpf.Interfaces
{
    public interface IDialogService
    {
        void ShowNotification(string title, string message, string button);
    }
}

namespace Plugin.Sdk.Wpf.Services
{
    public class DialogService : IDialogService
    {
        public void ShowNotification(string title, string message, string button)
        {
            MessageBox.Show(message, title, MessageBoxButton.OK);
        }
    }
}

namespace Plugin.Sdk.Wpf.ViewModels
{
    public class AppRouterScreen : IScreen
    {
        public RoutingState Router { get; } = new RoutingState();

        public AppRouter View { get; set; }
    }
}

namespace Plugin.Sdk.Wpf.Views
{
    /// <summary>
    /// The window that shows the plugin's routed view model in its view.
    /// </summary>
    public class AppRouter : Window
    {
        public AppRouter(IViewManager viewManager)
        {
            var screen = new AppRouterScreen { View = this };
            var viewModel = PluginContext.Container.Resolve<IRoutableViewModel>(
                TypedParameter.From<IScreen>(screen),
                TypedParameter.From(viewManager));
            var view = (IViewFor)PluginContext.Container.Resolve(typeof(IViewFor<>).MakeGenericType(viewModel.GetType()));
            view.ViewModel = viewModel;
            Content = view;
        }
    }
}
