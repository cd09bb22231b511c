using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;

namespace GuestApp.Blazor.ReservationModule.Data
{
    public partial class _Imports : ComponentBase
    {
    }
}
