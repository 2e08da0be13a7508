/*
 * Supplies extra key/value params that Analytics merges into every event.
 */
using System.Collections.Generic;

namespace AnalyticsPack {
	public interface IExtEvent {
		Dictionary<string, string> GetAllParams ();
	}
}
