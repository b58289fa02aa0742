/*
 * Provides the Reiss client's Server and Token settings through the shared
 * RemoteConfigurationService base, which receives the terminal service, terminal info, cache and
 * logger. This subclass only supplies the JSON file name and the fallback configuration.
 */
using LazyCache;
using Serilog;
using TerminalService.Sdk.Interfaces;
using Clients.Reiss.Models;
using Plugin.Sdk.Models;
using Plugin.Sdk.Services;

namespace Plugin.App.Services
{
    public class ReissConfigurationService : RemoteConfigurationService<ReissConfiguration>
    {
        public ReissConfigurationService(
            ITerminalService terminalService,
            GeneralTerminalInfo terminalInfo,
            IAppCache cache,
            ILogger logger) 
            : base(terminalService, terminalInfo, cache, logger)
        {
        }

        protected override ReissConfiguration GetDefaultConfig()
        {
            return new ReissConfiguration
            {
                Server = "http://localhost:8008",
                Token = "DEFAULT_TOKEN"
            };
        }

        /// <summary>
        /// File name that the base service uses for this configuration.
        /// </summary>
        protected override string ConfigFileName => "reiss_config.json";
    }
}
