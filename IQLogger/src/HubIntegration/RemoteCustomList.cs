/*
 * A named hub list of text choices with a display name; ProjectFactory matches on Name.
 */
using System.Collections.Generic;

namespace IQLogger.HubIntegration
{
    public class RemoteCustomList

    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public List<string> Items { get; set; }
    }
}
