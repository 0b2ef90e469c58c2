using Microsoft.AspNetCore.Builder;
using VALNEVIK.Popeye.SDK;
using VALNEVIK.Popeye.SDK.Services;
using VALNEVIK.Popeye.Stubs.Service;
using Xunit;

namespace VALNEVIK.Popeye.SDK.Tests
{
    /// <summary>
    /// Starts the stand-in service on a free port of 127.0.0.1 and points a PopeyeClient at it.
    /// </summary>
    public sealed class StandInServiceFixture : IAsyncLifetime
    {
        private const string DeveloperKey = "test-developer-key";

        private WebApplication _app;

        public string BaseUrl { get; private set; }

        public PopeyeClient Client { get; private set; }

        public async Task InitializeAsync()
        {
            // Port 0 lets the system choose a free port, so several fixtures can run side by side.
            _app = StandInService.Build(new[]
            {
                "--urls", "http://127.0.0.1:0", "--DeveloperKey=" + DeveloperKey, "--Logging:LogLevel:Default=Warning"
            });
            await _app.StartAsync();
            // Read only after StartAsync, when Urls holds the bound address with the chosen port.
            BaseUrl = _app.Urls.First();
            Client = new PopeyeClient(new PopeyeConfiguration(DeveloperKey, BaseUrl));
        }

        public Task DisposeAsync()
        {
            return _app.DisposeAsync().AsTask();
        }
    }
}
