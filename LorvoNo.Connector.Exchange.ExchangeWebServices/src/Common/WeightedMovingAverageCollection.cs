using System.Collections;
using System.Collections.Generic;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Common
{
	/// <summary>
	/// Keeps the newest maxPoints samples, newest first, under a lock on the list.
	/// </summary>
	public class WeightedMovingAverageCollection
	{
		private int _maxPoints;
		private List<double> _data = new List<double>();

		public WeightedMovingAverageCollection(int maxPoints = 20)
		{
			_maxPoints = maxPoints;
		}

		public void Add(double dataPoint)
		{
			lock (((ICollection)_data).SyncRoot) {
				// At capacity the oldest point, at the end of the list, is dropped before the new
				// one goes to the front.
				if (_data.Count >= _maxPoints) {
					_data.RemoveAt(_data.Count - 1);
				}
				_data.Insert(0, dataPoint);
			}
		}

		public double GetWeightedAverage()
		{
			lock (((ICollection)_data).SyncRoot) {
				// Weights are 1, 1/2, 1/3 ... from newest, and the sum is divided by the total
				// weight, so points 4 then 2 give (2 + 4/2) / 1.5 = 2.67. Empty gives 0.
				var wa = 0.0;
				var weight = 1;
				var total = 0.0;
				foreach (var point in _data) {
					var w = 1.0 / weight;
					wa += point * w;
					total += w;
					weight++;
				}
				return total > 0 ? wa / total : 0;
			}
		}
	}
}
