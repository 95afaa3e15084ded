using System.Threading.Tasks;
using IQLogger.EventHub;
using IQLogger.HubIntegration.Interfaces;
using IQLogger.Logger;

namespace IQLogger.HubIntegration
{
    /// <summary>
    /// Defines the <see cref="ILoggerSync" />
    /// </summary>
    public interface ILoggerSync
    {
        /// <summary>
        /// The Sync
        /// </summary>
        /// <param name="hubConnectionData">The hubConnectionData<see cref="HubConnectionData"/></param>
        /// <returns>The <see cref="Task"/></returns>
        Task Sync(HubConnectionData hubConnectionData);
    }
}
