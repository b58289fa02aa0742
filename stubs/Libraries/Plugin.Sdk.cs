// Stand-in for the plugin SDK (Plugin.Sdk): its attributes, interfaces, terminal model, extensions and settings services.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using Autofac;
using LazyCache;
using Newtonsoft.Json;
using Plugin.Sdk.Models;
using Resto.Front.Api;
using Serilog;
using TerminalService.Sdk.Interfaces;

namespace Plugin.Sdk.Attributes
{
    /// <summary>
    /// The class is created once, when the container is built.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PrecreationAttribute : Attribute
    {
    }
}

namespace Plugin.Sdk.Interfaces
{
    public interface IWorker : IDisposable
    {
    }

    public interface IGeneralConstantsService
    {
    }

    public interface IFrontPlugin
    {
        Dictionary<string, string> GetTags(IComponentContext context);

        void Configuration(ContainerBuilder builder);

        void Run(IContainer container, CompositeDisposable subscription);

        void Stop(IContainer container);
    }
}

namespace Plugin.Sdk.Models
{
    public class GeneralTerminalInfo
    {
        public string Name { get; set; }
    }
}

namespace Plugin.Sdk.Extensions
{
    public static class PluginExtensions
    {
        public static ILogger WithoutSentry(this ILogger logger)
        {
            return logger.ForContext("WithoutSentry", true);
        }

        public static GeneralTerminalInfo GetTerminalConfiguration(this IOperationService operations)
        {
            return new GeneralTerminalInfo { Name = operations.GetHostTerminal().Name };
        }
    }
}

namespace Plugin.Sdk.Services
{
    public abstract class ConfigurationService<T>
    {
        public abstract T Load();

        public abstract void Save(T configuration);
    }

    /// <summary>
    /// The terminal's settings file, kept by the terminal service, else the default settings.
    /// </summary>
    public abstract class RemoteConfigurationService<T> : ConfigurationService<T>
    {
        private readonly ITerminalService _terminalService;
        private readonly GeneralTerminalInfo _terminalInfo;
        private readonly IAppCache _cache;
        private readonly ILogger _logger;

        protected RemoteConfigurationService(
            ITerminalService terminalService,
            GeneralTerminalInfo terminalInfo,
            IAppCache cache,
            ILogger logger)
        {
            _terminalService = terminalService;
            _terminalInfo = terminalInfo;
            _cache = cache;
            _logger = logger;
        }

        protected abstract T GetDefaultConfig();

        protected abstract string ConfigFileName { get; }

        private string CacheKey => $"{_terminalInfo.Name}/{ConfigFileName}";

        public override T Load()
        {
            return _cache.GetOrAdd(CacheKey, () =>
            {
                var json = _terminalService.GetFile(_terminalInfo.Name, ConfigFileName);
                return json == null ? GetDefaultConfig() : JsonConvert.DeserializeObject<T>(json);
            });
        }

        public override void Save(T configuration)
        {
            _terminalService.SaveFile(_terminalInfo.Name, ConfigFileName, JsonConvert.SerializeObject(configuration));
            _cache.Remove(CacheKey);
            _logger.Information("{File:l} saved for terminal {Terminal:l}", ConfigFileName, _terminalInfo.Name);
        }
    }
}
