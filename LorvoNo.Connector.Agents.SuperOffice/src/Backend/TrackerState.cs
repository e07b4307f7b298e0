/*
 * An internal class with no fields and only an empty constructor.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using Newtonsoft.Json.Linq;


namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
	internal class TrackerState
	{
		public TrackerState()
		{
		}
	}
}
