/*
 * Connects the app to the care API: the current environment picks the base URL, and the Client
 * property builds an HttpClient for that URL, building a new one whenever the URL changes. Timeout
 * reports 30 seconds. Reauthentication requests from the base class run through a MutexTaskFactory
 * that wraps the authentication service.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using IxtaTra.Client;
using EvneTro.Core.Models;
using EvneTro.Core.Utilities;
using EvneTro.Services;
using IxtaTra.Client.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace EvneTro.Client;

[ExcludeFromCodeCoverage]
public class CareApiMobileConnector : ApiConnector
{
    /// <summary>
    /// BaseUrl reads this on every access, so a change of environment takes effect on the next
    /// Client read.
    /// </summary>
    private readonly ICareEnvironmentService _careEnvironmentService;

    private readonly MutexTaskFactory<bool> _reauthenticateMutexTaskFactory;

    private HttpClient? _client;

    /// <summary>
    /// The authentication service is resolved on first use, since its client calls back into this
    /// connector.
    /// </summary>
    public CareApiMobileConnector(ICareEnvironmentService careEnvironmentService, ITokensService tokensService,
        TimeProvider timeProvider, IServiceProvider serviceProvider) : base(timeProvider, tokensService)
    {
        _careEnvironmentService = careEnvironmentService;
        // The lambda calls GetRequiredService only when the factory invokes it, and that call
        // throws if no IAuthenticationService is registered.
        _reauthenticateMutexTaskFactory = new MutexTaskFactory<bool>(() =>
            serviceProvider.GetRequiredService<IAuthenticationService>().ReauthenticateAsync());
    }

    /// <summary>
    /// A new client is made when the environment's address changes; the address ends in '/' so
    /// relative paths keep its path.
    /// </summary>
    protected override HttpClient Client
    {
        get
        {
            var baseAddress = new Uri(BaseUrl.TrimEnd('/') + "/");
            // Uri's != compares the address values, not the references. While _client is null the
            // left side is null, so the first read always creates a client.
            if (_client?.BaseAddress != baseAddress)
            {
                _client = new HttpClient { BaseAddress = baseAddress };
            }

            return _client;
        }
    }

    protected override string BaseUrl
    {
        get
        {
            // Local prefers the CARE_API_URL environment variable and falls back to a fixed
            // address. Any value not listed throws ArgumentOutOfRangeException, which then also
            // escapes from Client.
            return _careEnvironmentService.CurrentEnvironment switch
            {
                CareEnvironment.Local => Environment.GetEnvironmentVariable("CARE_API_URL") ?? "http://10.0.2.2:5000/api",
                CareEnvironment.LocalWebAPI => "http://10.0.2.2:3003",
                CareEnvironment.Dev => "https://api.dev.care.example",
                CareEnvironment.Test => "https://api.test.care.example",
                CareEnvironment.Rch => "https://api.rch.care.example",
                CareEnvironment.Stage => "https://api.stage.care.example",
                CareEnvironment.Production => "https://api.care.example",
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }

    protected override TimeSpan Timeout => TimeSpan.FromSeconds(30);

    protected override Task<bool> AttemptReAuthentication()
    {
        return _reauthenticateMutexTaskFactory.RunAsync();
    }
}
