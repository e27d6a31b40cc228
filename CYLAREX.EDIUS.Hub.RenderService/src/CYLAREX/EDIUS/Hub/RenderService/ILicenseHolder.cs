/*
 * A license count that can be read synchronously or asynchronously and set asynchronously.
 */
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public interface ILicenseHolder
    {
        Task<int> GetLicenseCountAsync();
        int GetLicenseCount();
        Task SetLicenseCount(int nCount);
    }
}
