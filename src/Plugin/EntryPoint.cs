/*
 * Plugin entry point that hands FrontPlugin and GeneralConstantsService to the EntryPointWpfV7
 * base. It carries the license module id also held in GeneralConstantsService.PluginLicense and
 * supplies an empty Serilog configuration.
 */
using System.Reactive.Disposables;
using System.Reflection;
using Autofac;
using Plugin.App;
using Plugin.App.Extensions;
using Plugin.App.Services;
using Plugin.Sdk;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using Resto.Front.Api.Attributes;
using Serilog;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : EntryPointWpfV7<FrontPlugin, GeneralConstantsService>
    {
        protected override LoggerConfiguration GetLoggerConfiguration()
        {
            return new LoggerConfiguration();
        }

        public override ContainerBuilder PreBuild(ContainerBuilder builder, Assembly assembly)
        {
            return base.PreBuild(builder, assembly);
        }
    }
}
