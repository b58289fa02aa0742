// Stand-in for the plugin SDK's entry point (Plugin.Sdk.EntryPointWpfV7), the class that iikoFront creates.
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using Autofac;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Extensions;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Services;
using Plugin.Sdk.Wpf.Views;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using Serilog;
using TerminalService.Sdk.Interfaces;
using TerminalService.Sdk.Services;

namespace Plugin.Sdk
{
    public abstract class EntryPointWpfV7<TPlugin, TConstants> : IDisposable
        where TPlugin : IFrontPlugin, new()
        where TConstants : IGeneralConstantsService
    {
        private static readonly Type[] ConfigurationServices = { typeof(ConfigurationService<>), typeof(RemoteConfigurationService<>) };

        private readonly TPlugin _plugin = new TPlugin();
        private readonly CompositeDisposable _subscription = new CompositeDisposable();
        private readonly IContainer _container;

        protected EntryPointWpfV7()
        {
            var operations = Resto.Front.Api.PluginContext.Operations;
            var builder = new ContainerBuilder();
            builder.RegisterInstance(GetLoggerConfiguration().WriteTo.Console().CreateLogger()).As<ILogger>();
            builder.RegisterType<TConstants>().As<IGeneralConstantsService>().SingleInstance();
            builder.RegisterInstance(operations).As<IOperationService>();
            builder.RegisterInstance(operations.GetTerminalConfiguration());
            builder.RegisterType<FolderTerminalService>().As<ITerminalService>().SingleInstance();
            builder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();
            // the plugin's own registrations come last, so that they win over the scanned ones
            PreBuild(builder, typeof(TPlugin).Assembly);
            _plugin.Configuration(builder);
            _container = builder.Build();

            Wpf.PluginContext.Container = _container;
            _subscription.Add(operations.AddButtonToPluginsMenu("Reiss", OpenSettings));
            _plugin.Run(_container, _subscription);
        }

        protected abstract LoggerConfiguration GetLoggerConfiguration();

        /// <summary>
        /// Registers the plugin's classes as themselves, their interfaces and their settings services;
        /// [Precreation] classes once, created when the container is built.
        /// </summary>
        public virtual ContainerBuilder PreBuild(ContainerBuilder builder, Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Mono cannot load the WPF types
                types = e.Types.Where(type => type != null).ToArray();
            }

            foreach (var type in types.Where(type => type.IsClass && type.IsPublic && !type.IsAbstract))
            {
                var registration = builder.RegisterType(type).AsSelf().AsImplementedInterfaces();
                for (var baseType = type.BaseType; baseType != null && baseType.IsGenericType; baseType = baseType.BaseType)
                {
                    if (ConfigurationServices.Contains(baseType.GetGenericTypeDefinition()))
                    {
                        registration.As(baseType);
                    }
                }

                if (type.IsDefined(typeof(PrecreationAttribute), false))
                {
                    registration.SingleInstance().AutoActivate();
                }
            }

            return builder;
        }

        private static void OpenSettings(IViewManager viewManager)
        {
            new AppRouter(viewManager).Show();
        }

        public void Dispose()
        {
            _plugin.Stop(_container);
            _subscription.Dispose();
            _container.Dispose();
        }
    }
}
