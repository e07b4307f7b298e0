namespace LorvoNo.Connector.Exchange.Proxy.Messages
{
	/// <summary>
	/// One changed occurrence of a recurring series; it carries the same fields as the series.
	/// </summary>
	public interface IExchangeAppointmentException : IExchangeAppointment
	{
	}
}
