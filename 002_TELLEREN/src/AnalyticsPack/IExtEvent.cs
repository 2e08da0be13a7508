// A module that adds its own params to every analytics event.
using System.Collections.Generic;

namespace AnalyticsPack {
	public interface IExtEvent {
		Dictionary<string, string> GetAllParams ();
	}
}
