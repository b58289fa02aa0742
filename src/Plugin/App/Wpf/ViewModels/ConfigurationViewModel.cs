/*
 * Backs the Reiss settings screen by loading the stored Server and Token into editable properties.
 * The save command builds a Reiss client for the new values and runs its health check before
 * persisting them. Saving is enabled only while both fields are non-empty. IsBusy follows the
 * command's execution so the view can show a loading indicator. Save failures are shown in a
 * dialog and logged instead of propagating. Close and save work both run on the dispatcher of the
 * AppRouter reached through HostScreen.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using Autofac;
using Clients.Reiss.Interfaces;
using Clients.Reiss.Models;
using Plugin.App.Extensions;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Views;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Resto.Front.Api.UI;
using Serilog;
using Splat;
using ILogger = Serilog.ILogger;

namespace Plugin.App.Wpf.ViewModels
{
    public class ConfigurationViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger
    {
        #region Depend

        private readonly ILogger _logger;
        private readonly IDialogService _dialogService;
        private readonly ConfigurationService<ReissConfiguration> _configurationService;
        /// <summary>
        /// Null when HostScreen is not an AppRouterScreen; the dispatcher calls below are then
        /// skipped by the null-conditional.
        /// </summary>
        private AppRouter _appRouter => (HostScreen as AppRouterScreen)?.View;

        #endregion

        #region Properties

        #region IRoutableViewModel

        public string UrlPathSegment { get; } = "ConfigurationViewModel";
        public IScreen HostScreen { get; }

        #endregion


        [Reactive]
        public bool IsBusy { get; set; }


        [Reactive]
        public string ServerUrl { get; set; }

        [Reactive]
        public string Token { get; set; }

        /// <summary>
        /// Snapshot loaded once in the constructor, used only to seed ServerUrl and Token.
        /// </summary>
        private readonly ReissConfiguration _configuration;

        [Reactive]
        public ReactiveCommand<Unit, Unit> CloseCommand { get; set; }

        [Reactive]
        public ReactiveCommand<Unit, Unit> SaveConfigurationCommand { get; set; }

        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        [Reactive]
        public IViewManager ViewManager { get; set; }

        #endregion

        #region Constructor

        public ConfigurationViewModel(IScreen screen,
            ConfigurationService<ReissConfiguration> configurationService,
            IDialogService dialogService,
            ILogger logger,
            IViewManager viewManager)
        {
            HostScreen = screen;
            _logger = logger;
            _dialogService = dialogService;
            _configurationService = configurationService;

            ViewManager = viewManager;

            // Loaded before the commands are created, so the first CanSave evaluation sees the
            // stored values.
            _configuration = _configurationService.Load();
            ServerUrl = _configuration.Server;
            Token = _configuration.Token;

            CloseCommand = ReactiveCommand.Create(Close).DisposeWith(_disposable);

            // CanSave is re-evaluated whenever ServerUrl or Token changes. For example, clearing
            // Token disables the command until it is filled in again.
            SaveConfigurationCommand = ReactiveCommand
                .CreateFromObservable(SaveConfiguration,
                    this.WhenAnyValue(x => x.ServerUrl, x => x.Token, CanSave),
                    RxApp.MainThreadScheduler).DisposeWith(_disposable);

            // IsBusy is true while the save observable runs, which covers the whole dispatcher
            // call, including the health check.
            SaveConfigurationCommand.IsExecuting
                .Subscribe(executing => IsBusy = executing)
                .DisposeWith(_disposable);

            this.WhenAnyValue(x => x.IsBusy)
                .Subscribe(t =>
                {
                    _logger.Information("isBusy: {0}", t);
                });
        }

        #endregion

        #region Command Helpers

        /// <summary>
        /// Проверка заполнения полей
        /// </summary>
        private bool CanSave(string server, string token)
        {
            // Whitespace-only input passes, because only null and empty strings are rejected.
            return !String.IsNullOrEmpty(server) && !String.IsNullOrEmpty(token);
        }

        /// <summary>
        /// Сохранение настроек
        /// </summary>
        private IObservable<Unit> SaveConfiguration()
        {
            return Observable.StartAsync(async () => {
                _appRouter?.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // Built from the current field values, not from the loaded snapshot.
                        var conf = new ReissConfiguration {Server = ServerUrl, Token = Token };
                        // A failed health check is turned into an exception, so the catch block
                        // shows the same dialog as any other error and Save is not reached.
                        if (!IsRegistration(conf))
                        {
                            throw new InvalidOperationException("Reiss не принял новые настройки");
                        }

                        _configurationService.Save(conf);
                    }
                    catch (Exception e)
                    {
                        _dialogService.ShowNotification(
                            "Ошибка".ToUpper(),
                            "Система Reiss не активирована. Вернитесь на предыдущий шаг и проверьте корректность введенных данных.",
                            "назад".ToUpper());

                        _logger.Error(e, "При попытке сохранить новые настройки для плагина произошел сбой: {exMessage}", e.Message);
                    }
                });
            });
        }

        /// <summary>
        /// Resolves a new IReissClient, passing the candidate configuration as the "configuration"
        /// named parameter that the FrontPlugin registration reads, then blocks on HealthCheck
        /// through Result.
        /// </summary>
        private bool IsRegistration(ReissConfiguration conf)
        {
            //  Проверка регистрации
            return PluginContext.Container.Resolve<IReissClient>(
                new NamedParameter("configuration", conf)
            ).HealthCheck().Result;
        }

        private void Close()
        {
            _appRouter?.Dispatcher.Invoke(() =>
            {
                _appRouter.Close();
            });
        }

        #endregion
    }
}
