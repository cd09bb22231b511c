using PMS.Blazor.Shared.Interfaces;
using PMS.Shared.Core.Enums;
using PMS.Shared.Core.Interfaces;

namespace PMS.Blazor.Shared.Interfaces
{
    public interface IPageServiceBase<T>
    {
        Task<T> SaveAsync(T entityDTO);
    }

    /// <summary>
    /// Loads a module's assemblies when one of its route keys is first visited; the host provides it.
    /// </summary>
    public interface IModuleLazyLoader
    {
        void AddAssemblyReferences(IEnumerable<string> routeKeys, IEnumerable<string> assemblies);
    }
}

namespace PMS.Blazor.Shared.Bases
{
    /// <summary>
    /// Base of the page services: saving goes to the proxy that the page service hands in.
    /// </summary>
    public abstract class PageServiceBase<T> : IPageServiceBase<T>
    {
        private readonly IProxyBase<T> _proxy;

        protected PageServiceBase(IProxyBase<T> proxy)
        {
            _proxy = proxy;
        }

        public virtual async Task<T> SaveAsync(T entityDTO)
        {
            return await _proxy.SaveAsync(entityDTO);
        }
    }
}

namespace Clients.Shared.ViewModels
{
    public class ConditionFieldSettingViewModel
    {
        public Guid ConditionFieldId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string? Description { get; set; }
        public string? Link { get; set; }
        public bool IsRequired { get; set; }
        public bool IsVisible { get; set; }
        public int Rank { get; set; }
        public bool Value { get; set; }
        public RequestSource RequestSource { get; set; }
    }
}
