// Stand-in for Clients.Reiss: the Reiss server's settings and its health check over HTTP.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Clients.Reiss.Interfaces;
using Clients.Reiss.Models;
using Plugin.Sdk.Models;
using Plugin.Sdk.Services;
using Serilog;

namespace Clients.Reiss.Models
{
    public class ReissConfiguration
    {
        public string Server { get; set; }

        public string Token { get; set; }
    }
}

namespace Clients.Reiss.Interfaces
{
    public interface IReissClient
    {
        Task<bool> HealthCheck();
    }
}

namespace Clients.Reiss.Services
{
    public class ReissClient : IReissClient
    {
        private static readonly HttpClient Http = new HttpClient();

        private readonly ILogger _logger;
        private readonly RemoteConfigurationService<ReissConfiguration> _configurationService;
        private readonly GeneralTerminalInfo _terminalInfo;
        private readonly ReissConfiguration _configuration;

        public ReissClient(
            ILogger logger,
            RemoteConfigurationService<ReissConfiguration> configurationService,
            GeneralTerminalInfo terminalInfo,
            ReissConfiguration configuration = null)
        {
            _logger = logger;
            _configurationService = configurationService;
            _terminalInfo = terminalInfo;
            _configuration = configuration;
        }

        public async Task<bool> HealthCheck()
        {
            var configuration = _configuration ?? _configurationService.Load();
            var url = $"{configuration.Server.TrimEnd('/')}/health?terminal={Uri.EscapeDataString(_terminalInfo.Name)}";
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", configuration.Token);
                using (var response = await Http.SendAsync(request).ConfigureAwait(false))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        return true;
                    }

                    _logger.Warning("Reiss health check {Url} answered {Status}", url, (int)response.StatusCode);
                }
            }
            catch (Exception e)
            {
                _logger.Warning("Reiss health check {Url} failed: {Error}", url, e.Message);
            }

            return false;
        }
    }
}
