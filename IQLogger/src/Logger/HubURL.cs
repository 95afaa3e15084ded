/*
 * Hub endpoints the logger can target; Production is the only member.
 */
namespace IQLogger.Logger
{
	public enum HubURL
	{
		Production
	}
}
