/*
 * Restarts the Reiss application when its health check fails. The worker ticks on a 60-second
 * interval from BaseWorker and is started and stopped by values from RxHandlers.RunReissApp.
 * isRunning remembers the last applied state so that repeated values are ignored. On each tick,
 * Elapsed calls IReissClient.HealthCheck. On false it stops the app through IReissManaged, waits
 * five seconds and runs it again.
 */
using Awesome.Worker.Base;
using Clients.Reiss.Interfaces;
using Plugin.App.Extensions;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Extensions;
using Plugin.Sdk.Interfaces;
using Serilog;
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Plugin.App.EventHandlers;
using Plugin.App.Interfaces;

namespace Plugin.App.Workers
{
    [Precreation]
    public class HealthCheckWorker : BaseWorker, IWorker
    {
        #region Dependency

        readonly ILogger _logger;
        readonly IReissClient _reissClient;
        readonly IReissManaged _reissManaged;
        #endregion

        #region Properties
        bool isRunning = false;
        #endregion

        #region Constructor
        public HealthCheckWorker(
            ILogger logger,
            IReissClient client,
            IReissManaged reissManaged
        ) : base("HealthCheckWorker", 60.ToSeconds(), logger)
        {
            _logger = logger;
            _reissClient = client;
            _reissManaged = reissManaged;


            RxHandlers.RunReissApp.Subscribe(value =>
            {
                // A repeated true or false does nothing, so Start or Stop is not called twice in a
                // row from this subscription.
                if (value == isRunning)
                {
                    return;
                }

                if (value)
                {
                    Start();
                    isRunning = true;
                }
                else
                {
                    Stop();
                    isRunning = false;
                }
            });
        }
        #endregion

        #region Base methods
        public async override void Elapsed()
        {
            _logger?.WithoutSentry().Warning("[{HealthCheckWorker}] elapsed", nameof(HealthCheckWorker));

            if (!await this._reissClient.HealthCheck())
            {

                _reissManaged.StopApp();
                // для того, чтоб сервис выглядел что он перезагрузился
                await Task.Delay(5.ToSeconds());
                // RunApp is awaited, so the tick ends only after the restart call completes.
                await _reissManaged.RunApp();
            }
        }

        public void Dispose()
        {

        }
        #endregion
    }
}
