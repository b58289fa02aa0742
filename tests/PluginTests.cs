/*
 * Drives the plugin end to end through its entry point, watching RunReissApp through a
 * subscription that records every value pushed on it. Each test builds the container by creating
 * an EntryPoint, resolves settings or workers from Sdk.Wpf.PluginContext.Container, and checks the
 * recorded values. The health-check test plays the Reiss server with its own HttpListener on a
 * free port, answering one request at a time with 200 or 401 by the bearer token. Runs waits up to
 * ten seconds for a count of values, because the record is locked and may be filled from other
 * threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Clients.Reiss.Interfaces;
using Clients.Reiss.Models;
using LazyCache;
using LazyCache.Providers;
using Microsoft.Extensions.Caching.Memory;
using Plugin.App.EventHandlers;
using Plugin.App.Workers;
using Plugin.Sdk.Services;
using Resto.Front.Api;
using Xunit;

namespace Plugin.Tests
{
    // One class: the plugin's state is static, so these tests must not run at once.
    public class PluginTests : IDisposable
    {
        /// <summary>
        /// Values from RunReissApp in arrival order; every read and write locks the list itself,
        /// since pushes may come from other threads.
        /// </summary>
        private readonly List<bool> _runs = new List<bool>();
        private readonly IDisposable _subscription;

        public PluginTests()
        {
            // a terminal on which nothing is saved or cached yet
            var terminals = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "terminals");
            // Saved settings files from an earlier test would otherwise make Load return them, and
            // SettingsAreTheDefaultsUntilSaved would fail.
            if (Directory.Exists(terminals))
            {
                Directory.Delete(terminals, true);
            }

            // A new empty memory cache for LazyCache's shared default provider, so that a settings
            // object cached under the same terminal and file key by an earlier test cannot be
            // returned.
            CachingService.DefaultCacheProvider = new Lazy<ICacheProvider>(
                () => new MemoryCacheProvider(new MemoryCache(new MemoryCacheOptions())));
            // Subscribes before any EntryPoint is made, because a Subject does not replay: a true
            // pushed during construction would be lost.
            _subscription = RxHandlers.RunReissApp.Subscribe(value =>
            {
                lock (_runs)
                {
                    _runs.Add(value);
                }
            });
            // Must be set before any EntryPoint is created, since the entry point's constructor
            // reads the host operations from here.
            PluginContext.Operations = new FrontOperations();
        }

        public void Dispose()
        {
            // Detaches this instance's list from the static subject, so values pushed by later
            // tests do not land in it.
            _subscription.Dispose();
        }

        [Fact]
        public void StartRunsTheAppAndStopStopsIt()
        {
            var entryPoint = new EntryPoint();
            // Runs returns every recorded value, not just the first count, so an extra push would
            // also fail this assertion.
            Assert.Equal(new[] { true }, Runs(1));

            entryPoint.Dispose();
            Assert.Equal(new[] { true, false }, Runs(2));
        }

        [Fact]
        public void SettingsAreTheDefaultsUntilSaved()
        {
            using (new EntryPoint())
            {
                // Resolved by the abstract base type, under which the entry point registers each
                // settings service.
                var settings = Sdk.Wpf.PluginContext.Container.Resolve<ConfigurationService<ReissConfiguration>>();
                var defaults = settings.Load();
                // The defaults match the stub Reiss server's own defaults: its prefix without the
                // trailing slash, and its token.
                Assert.Equal(("http://localhost:8008", "DEFAULT_TOKEN"), (defaults.Server, defaults.Token));

                settings.Save(new ReissConfiguration { Server = "http://reiss.example", Token = "SAVED_TOKEN" });
                // Gives the saved values only because Save drops the cached copy that the first
                // Load stored; otherwise the cached defaults would come back.
                var saved = settings.Load();
                Assert.Equal(("http://reiss.example", "SAVED_TOKEN"), (saved.Server, saved.Token));
            }
        }

        /// <summary>
        /// The timeout bounds the test, since Answer waits with no limit for a request that may
        /// never come.
        /// </summary>
        [Fact(Timeout = 30000)]
        public async Task AFailedHealthCheckRestartsTheApp()
        {
            var port = FreePort();
            using (var reiss = new HttpListener())
            using (new EntryPoint())
            {
                reiss.Prefixes.Add($"http://localhost:{port}/");
                reiss.Start();
                // Waits for the true pushed at startup, so that the later count of three starts
                // from it.
                Runs(1);
                var settings = Sdk.Wpf.PluginContext.Container.Resolve<ConfigurationService<ReissConfiguration>>();
                var worker = Sdk.Wpf.PluginContext.Container.Resolve<HealthCheckWorker>();

                foreach (var token in new[] { "RIGHT_TOKEN", "WRONG_TOKEN" })
                {
                    // Saving also clears the cached settings, so the worker's next check uses this
                    // token.
                    settings.Save(new ReissConfiguration { Server = $"http://localhost:{port}", Token = token });
                    // Fires the check by hand rather than waiting for the worker's timer; Elapsed
                    // must return before the reply, because the reply is sent only by the Answer
                    // awaited after it. RIGHT_TOKEN gets 200 and pushes nothing; WRONG_TOKEN gets
                    // 401, giving false then true.
                    worker.Elapsed();
                    await Answer(reiss);
                }

                // the right token leaves the app running; the wrong one stops it and runs it again
                Assert.Equal(new[] { true, false, true }, Runs(3));

                // the settings screen checks the new settings, not the saved ones, before it saves them
                var check = Sdk.Wpf.PluginContext.Container.Resolve<IReissClient>(new NamedParameter("configuration",
                    new ReissConfiguration { Server = $"http://localhost:{port}", Token = "RIGHT_TOKEN" })).HealthCheck();
                // The check is started before Answer so that its request is waiting for the
                // listener; awaiting the check first would hang, as nothing else answers.
                await Answer(reiss);
                // True only if the client used the configuration passed in, since the saved
                // settings still hold WRONG_TOKEN from the loop's last pass.
                Assert.True(await check);
            }
        }

        /// <summary>
        /// Accepts exactly one request and closes its response, which sends it: 200 for "Bearer
        /// RIGHT_TOKEN", 401 for any other header or none.
        /// </summary>
        private static async Task Answer(HttpListener reiss)
        {
            var request = await reiss.GetContextAsync();
            var authorized = request.Request.Headers["Authorization"] == "Bearer RIGHT_TOKEN";
            request.Response.StatusCode = authorized ? 200 : 401;
            request.Response.Close();
        }

        /// <summary>
        /// On timeout it returns what has arrived rather than throwing, so a missing value shows up
        /// as a failed Assert.Equal.
        /// </summary>
        private bool[] Runs(int count)
        {
            SpinWait.SpinUntil(() =>
            {
                lock (_runs)
                {
                    return _runs.Count >= count;
                }
            }, TimeSpan.FromSeconds(10));

            lock (_runs)
            {
                return _runs.ToArray();
            }
        }

        /// <summary>
        /// Binding to port 0 lets the OS choose a free port, which is read and then released for
        /// the HttpListener to use.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
