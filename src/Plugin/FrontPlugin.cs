/*
 * Plugin hooks for container setup and lifetime. Configuration registers a single cache, the pipe
 * service module, a single IReissManaged and an IReissClient factory. Run and Stop each resolve
 * IReissManaged from a new lifetime scope and start or stop the Reiss application. Run does its
 * work inside Observable.StartAsync.
 */
using Autofac;
using LazyCache;
using Plugin.App.EventHandlers;
using Plugin.App.Services;
using Plugin.Sdk;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Services;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using Clients.LocalChanel;
using Clients.Reiss;
using Clients.Reiss.Interfaces;
using Clients.Reiss.Models;
using Plugin.App.Interfaces;
using Plugin.Sdk.Models;
using System.Reactive.Linq;
using Plugin.App.Wpf.Views;
using Serilog;
using TerminalService.Sdk.Interfaces;
using Clients.Reiss.Services;
using ReactiveUI;
using Awesome.Worker;
using System.Reactive.Threading.Tasks;
using Plugin.App.Extensions;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Extensions;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.Interfaces;
using Resto.Front.Api;

namespace Plugin
{
    public class FrontPlugin : IFrontPlugin
    {
        public Dictionary<string, string> GetTags(IComponentContext context)
        {
            return new Dictionary<string, string>();
        }
        public void Configuration(ContainerBuilder builder)
        {
            builder.Register(context => new CachingService()).As<IAppCache>().SingleInstance();
            builder.RegisterModule<PipeServiceModule>();
            builder.RegisterType<ReissManaged>().As<IReissManaged>().SingleInstance();

            // This factory is not registered as a single instance, so each resolve builds a new
            // client. If the caller passes a NamedParameter called "configuration" holding a
            // ReissConfiguration, the client receives it. Otherwise the fourth argument is null,
            // as with ordinary resolves.
            builder.Register((ctx, p) => new ReissClient(
                    ctx.Resolve<ILogger>(),
                    ctx.Resolve<RemoteConfigurationService<ReissConfiguration>>(),
                    ctx.Resolve<IOperationService>().GetTerminalConfiguration(),
                    p.OfType<NamedParameter>().FirstOrDefault(n => n.Name == "configuration")?.Value as ReissConfiguration
                )).As<IReissClient>();
        }

        public void Run(IContainer container, CompositeDisposable subscription)
        {
            Observable.StartAsync(async () =>
            {
                // IReissManaged is registered as a single instance, so this scope returns the same
                // object that Stop resolves.
                var reiss = container.BeginLifetimeScope().Resolve<IReissManaged>();

                reiss.RunApp();
            });
        }
        public void Stop(IContainer container)
        {
            var reiss = container.BeginLifetimeScope().Resolve<IReissManaged>();

            reiss.StopApp();
        }
    }
}
