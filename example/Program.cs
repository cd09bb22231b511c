// A console host that does what the web host does for the module: it starts the module, adds its own
// services, and opens the registration form of the guest link it is given.
using System.Text.Json;
using System.Text.Json.Serialization;
using GuestApp.Blazor.ReservationModule.Data;
using GuestApp.Blazor.ReservationModule.Data.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Stubs.Host;

if (args.Length == 0)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <link> [data file]");
    return 1;
}
var link = args[0];

var services = new ServiceCollection();
Startup.InitModule(new HostModuleLazyLoader(), services);
services.AddHostServices(args.Length > 1 ? args[1] : HostServices.SampleDataFile);
var provider = services.BuildServiceProvider();

provider.GetRequiredService<IHttpInterceptor>().RegisterEvents();
await provider.GetRequiredService<IHotelIdentityRepository>().HandleUri(link);
var pageInformation = await provider.GetRequiredService<IRegistrationFormPageService>().GetRegistrationFormPageInfosAsync(link);

Console.WriteLine(JsonSerializer.Serialize(pageInformation, new JsonSerializerOptions { WriteIndented = true, Converters = { new JsonStringEnumConverter() } }));
return 0;
