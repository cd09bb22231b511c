// Stand-in for the Blazored.SessionStorage package, which is not served here: the browser's
// session storage kept in memory as text, with only the members this module calls.
using System.Text.Json;

namespace Blazored.SessionStorage
{
    public interface ISessionStorageService
    {
        Task<T?> GetItemAsync<T>(string key);
        Task SetItemAsync<T>(string key, T data);
        Task<string?> GetItemAsStringAsync(string key);
        Task SetItemAsStringAsync(string key, string data);
    }

    public class SessionStorageService : ISessionStorageService
    {
        private readonly Dictionary<string, string> items = new();

        /// <summary>
        /// Typed values are read as JSON; a string that was stored as plain text comes back as it is.
        /// </summary>
        public Task<T?> GetItemAsync<T>(string key)
        {
            if (!items.TryGetValue(key, out var text))
            {
                return Task.FromResult(default(T));
            }
            try
            {
                return Task.FromResult(JsonSerializer.Deserialize<T>(text));
            }
            catch (JsonException) when (typeof(T) == typeof(string))
            {
                return Task.FromResult((T?)(object)text);
            }
        }

        public Task SetItemAsync<T>(string key, T data)
        {
            items[key] = JsonSerializer.Serialize(data);
            return Task.CompletedTask;
        }

        public Task<string?> GetItemAsStringAsync(string key)
        {
            return Task.FromResult(items.GetValueOrDefault(key));
        }

        public Task SetItemAsStringAsync(string key, string data)
        {
            items[key] = data;
            return Task.CompletedTask;
        }
    }
}
