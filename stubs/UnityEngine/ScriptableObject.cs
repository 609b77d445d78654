// Stand-in for Unity's ScriptableObject: a data object that lives outside scenes.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		/// <summary>Makes a new instance and calls its Awake and OnEnable, as Unity does.</summary>
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var o = (T)Activator.CreateInstance(typeof(T), true);
			o.name = "";
			Host.Call(o, "Awake", null, false);
			Host.Call(o, "OnEnable", null, false);
			return o;
		}
	}
}
