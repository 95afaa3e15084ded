/*
 * Serialisable structure definition; each JsonProperty pins the JSON key, so renaming a property
 * keeps the wire name.
 */
using Newtonsoft.Json;

namespace IQLogger.HubIntegration
{
	/// <summary>
	/// JSON version of StructureObject
	/// </summary>
	public class JStructure
	{
		[JsonProperty("Type")]
		public string Type { get; set; }
		[JsonProperty("Name")]
		public string Name { get; set; }
		[JsonProperty("Description")]
		public string Description { get; set; }
		[JsonProperty("Code")]
		public string Code { get; set; }
	}
}
