// Plain stand-in for Prime31's shared plugin types (P31Error, Utils): not the real plugin; only what
// the game uses.
using System.Collections;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
		readonly string message;

		internal P31Error(string message)
		{
			this.message = message;
		}

		public override string ToString()
		{
			return message;
		}
	}

	public static class Utils
	{
		/// <summary>
		/// Prints an object: a dictionary as its keys and values, a list item by item.
		/// </summary>
		public static void logObject(object obj)
		{
			if (obj is IDictionary)
			{
				foreach (DictionaryEntry entry in (IDictionary)obj)
					Debug.Log(entry.Key + ": " + entry.Value);
			}
			else if (obj is IList)
			{
				foreach (object item in (IList)obj)
					Debug.Log(item);
			}
			else
			{
				Debug.Log(obj);
			}
		}
	}
}
