/*
 * Hub contract: Get loads remote projects, and Post sends logger records and returns a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IQLogger.Logger;

namespace IQLogger.HubIntegration.Interfaces
{
    public interface IHubClient
    {
        Task<IList<RemoteProject>> Get(HubConnectionData hubConnectionData);
        Task<bool> Post(HubConnectionData hubConnectionData, IList<LoggerRecord> records);
    }
}
