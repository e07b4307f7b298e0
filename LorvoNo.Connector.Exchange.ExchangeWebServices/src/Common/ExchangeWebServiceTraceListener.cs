/*
 * Collects per-request timing and SOAP bodies from EWS trace output. Trace parses each message,
 * pairs a request with its response by the Tid attribute on the first line, and records the
 * operation name found under the SOAP Body. GetRequestStates then hands over everything gathered
 * and empties the map, so each state is returned once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Exchange.WebServices.Data;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Common
{
	public class ExchangeWebServiceTraceListener : ITraceListener
	{
		public class RequestState
		{
			public long Id { get; set; }
			public string Request { get; set; }
			public string Response { get; set; }
			public Stopwatch Latency { get; set; }
			public XmlDocument RequestBody { get; set; }
			public XmlDocument ResponseBody { get; set; }
		}

		private ExchangeWebServiceWrapper _wrapper;
		private XmlNamespaceManager _manager;
		/// <summary>
		/// Keyed by Tid and sorted, so GetRequestStates returns states in ascending Tid order.
		/// </summary>
		private SortedDictionary<long, RequestState> _requestMap = new SortedDictionary<long, RequestState>();

		public ExchangeWebServiceTraceListener(ExchangeWebServiceWrapper wrapper)
		{
			_wrapper = wrapper;

			var document = new XmlDocument();
			_manager = new XmlNamespaceManager(document.NameTable);
			_manager.AddNamespace("s", "http://schemas.xmlsoap.org/soap/envelope/");
			_manager.AddNamespace("m", "http://schemas.microsoft.com/exchange/services/2006/messages");
			_manager.AddNamespace("t", "http://schemas.microsoft.com/exchange/services/2006/types");
		}

		public IEnumerable<RequestState> GetRequestStates()
		{
			var requestStates = _requestMap.Values.ToList();
			_requestMap.Clear();
			return requestStates;
		}

		public void Trace(string traceType, string traceMessage)
		{
			try
			{
				var doc = new XmlDocument();
				// A null resolver keeps LoadXml from fetching any external resource the document
				// references.
				doc.XmlResolver = null;
				var lines = traceMessage.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
				var id = long.Parse(Regex.Match(lines.First(), "Tid=\"(\\d+)\"").Groups[1].Value);
				var bodyLines = lines.Skip(2);
				// The first two lines and the last two frame the XML. For a seven-line message,
				// lines three to five are joined and parsed.
				var xml = string.Join(Environment.NewLine, bodyLines.TakeWhile((l, i) => i < bodyLines.Count() - 2));
				doc.LoadXml(xml);
				var operationName = doc.SelectSingleNode("//s:Body", _manager).FirstChild.LocalName;

				switch (traceType)
				{
				case "EwsRequest":
					_requestMap[id] = new RequestState()
					{
						Id = id,
						Request = operationName,
						RequestBody = doc,
						Latency = Stopwatch.StartNew()
					};
					break;
				case "EwsResponse":
					// A response with no recorded request throws here; like any parse failure, the
					// catch below drops it silently.
					var state = _requestMap[id];
					state.Latency.Stop();
					state.Response = operationName;
					state.ResponseBody = doc;
					if (_requestMap.Count() > 2)
					{
                        Logger.Log(Logger.Level.Warning, "ExchangeWebServiceTraceListener", "Warning: More than two responses queued: " + string.Join(", ", _requestMap.Select(c => c.Value.Request)));
					}
					break;
				}
			}
			catch { }
		}
	}
}
