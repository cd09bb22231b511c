// Stand-in for the browser host that loads the module: its navigation, its module loader and the
// services it registers for the module.
using Blazored.SessionStorage;
using MapsterMapper;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PMS.Blazor.Shared.Interfaces;
using Toolbelt.Blazor;

namespace Stubs.Host;

public class HostNavigationManager : NavigationManager
{
    public HostNavigationManager()
    {
        Initialize("http://localhost/", "http://localhost/");
    }

    protected override void NavigateToCore(string uri, NavigationOptions options)
    {
        Uri = ToAbsoluteUri(uri).ToString();
    }
}

public class HostModuleLazyLoader : IModuleLazyLoader
{
    public Dictionary<string, string[]> Routes { get; } = new();

    public void AddAssemblyReferences(IEnumerable<string> routeKeys, IEnumerable<string> assemblies)
    {
        foreach (var routeKey in routeKeys)
        {
            Routes[routeKey] = assemblies.ToArray();
        }
    }
}

public static class HostServices
{
    public static string SampleDataFile => Path.Combine(AppContext.BaseDirectory, "sample-data.json");

    /// <summary>
    /// Adds what the host gives the module: session storage, the intercepted HttpClient, navigation,
    /// the mapper, logging, and the backend behind every proxy interface.
    /// </summary>
    public static IServiceCollection AddHostServices(this IServiceCollection services, string dataFile)
    {
        services.AddScoped<ISessionStorageService, SessionStorageService>();
        services.AddScoped<NavigationManager, HostNavigationManager>();
        services.AddScoped(_ => new HttpClientInterceptor { InnerHandler = new HttpClientHandler() });
        services.AddScoped(sp => new HttpClient(sp.GetRequiredService<HttpClientInterceptor>(), false)
        {
            BaseAddress = new Uri(sp.GetRequiredService<NavigationManager>().BaseUri)
        });
        services.AddSingleton<IMapper>(new Mapper());
        services.AddSingleton(typeof(ILogger<>), typeof(NullLogger<>));
        var backend = PmsBackend.Load(dataFile);
        foreach (var proxyType in typeof(PmsBackend).GetInterfaces())
        {
            services.AddSingleton(proxyType, backend);
        }
        return services;
    }
}
