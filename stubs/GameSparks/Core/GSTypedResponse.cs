// Stand-in for the GameSparks SDK's typed response base and GSEnumerable: views over the reply's GSData.
using System;
using System.Collections;
using System.Collections.Generic;

namespace GameSparks.Core
{
	public class GSTypedResponse
	{
		protected readonly GSData response;

		public GSTypedResponse(GSData data) { response = data; }

		public bool HasErrors { get { return response.GetGSData("error") != null; } }

		/// <summary>The reply's scriptData, or null when it has none.</summary>
		public GSData ScriptData { get { return response.GetGSData("scriptData"); } }

		/// <summary>The whole reply; nested objects are GSData.</summary>
		public IDictionary<string, object> JSONData { get { return response.values; } }
	}

	/// <summary>Wraps each GSData of a reply's list as T while enumerating; a missing list enumerates nothing.</summary>
	public class GSEnumerable<T> : IEnumerable<T>
	{
		readonly List<object> items;
		readonly Func<GSData, T> wrap;

		public GSEnumerable(List<object> items, Func<GSData, T> wrap)
		{
			this.items = items ?? new List<object>();
			this.wrap = wrap;
		}

		public IEnumerator<T> GetEnumerator()
		{
			foreach (object item in items)
				yield return wrap((GSData)item);
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
