// Stand-in for Awesome.Worker: a worker whose Elapsed runs on a timer every interval between Start and Stop.
using System;
using System.Threading;
using Serilog;

namespace Awesome.Worker.Base
{
    public abstract class BaseWorker
    {
        private readonly string _name;
        private readonly TimeSpan _interval;
        private readonly ILogger _logger;
        private Timer _timer;

        protected BaseWorker(string name, TimeSpan interval, ILogger logger)
        {
            _name = name;
            _interval = interval;
            _logger = logger;
        }

        public abstract void Elapsed();

        public void Start()
        {
            _timer = new Timer(_ => Elapsed(), null, _interval, _interval);
            _logger.Information("{Worker:l} started", _name);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
            _logger.Information("{Worker:l} stopped", _name);
        }
    }
}
