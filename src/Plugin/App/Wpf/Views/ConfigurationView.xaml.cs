/*
 * Code-behind for the Reiss settings view. On activation it sets the view model as the DataContext
 * and binds the server and token text boxes two-way to ServerUrl and Token. It also wires the save
 * and close buttons to their commands and shows the loading element while IsBusy is true. All of
 * these bindings are disposed on deactivation. The constructor then applies the resource theme if
 * a ResourceService is registered.
 */
using Autofac;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.Converters;
using ReactiveUI;
using Splat;
using System.Windows.Controls;
using System.Reactive.Disposables;
using Plugin.App.Services;

namespace Plugin.App.Wpf.Views
{
    ///<summary> ConfigurationView
    /// </summary>
    public partial class ConfigurationView : UserControl, IViewFor<ConfigurationViewModel>
    {
        ///<summary>
        /// ConfigurationView constructor
        /// </summary>
        public ConfigurationView()
        {
            InitializeComponent();

            this.WhenActivated(
                disposable =>
                {
                    this.WhenAnyValue(v => v.ViewModel)
                        .BindTo(this, v => v.DataContext)
                        .DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.ServerUrl, v => v.ServerInputController.Text)
                        .DisposeWith(disposable);
                    this.Bind(ViewModel, vm => vm.Token, v => v.TokenInputController.Text)
                        .DisposeWith(disposable);

                    this.BindCommand(ViewModel, vm => vm.SaveConfigurationCommand, v => v.SaveButton)
                        .DisposeWith(disposable);
                    this.BindCommand(ViewModel, vm => vm.CloseCommand, v => v.CloseButton)
                        .DisposeWith(disposable);

                    this.OneWayBind(ViewModel, vm => vm.IsBusy, v => v.LoadingElement.Visibility,
                            new BoolToVisibilityConverter())
                        .DisposeWith(disposable);
                });

            Locator.Current?
                .GetService<ResourceService>()?
                .SetTheme(Resources);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // The non-generic setter casts, so assigning a view model of any other type throws
            // InvalidCastException.
            set => ViewModel = (ConfigurationViewModel)value;
        }

        public ConfigurationViewModel ViewModel { get; set; }
    }
}
