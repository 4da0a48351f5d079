// Stand-in for the Parse .NET SDK's ParseObject: a plain replacement that keeps objects in ParseServer's store, not the real SDK.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		internal readonly string className;
		internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public string ObjectId { get; internal set; }

		public ICollection<string> Keys => fields.Keys;

		internal ParseObject(string className)
		{
			this.className = className;
		}

		public static ParseQuery<ParseObject> GetQuery(string className) => new ParseQuery<ParseObject>(className);

		// Reading a missing key throws KeyNotFoundException, as Parse does.
		public object this[string key]
		{
			get { return fields[key]; }
			set { fields[key] = value; }
		}

		public void Add(string key, object value)
		{
			if (fields.ContainsKey(key))
				throw new ArgumentException("The object already has the key " + key + ".", "key");
			fields[key] = value;
		}

		// Numbers read back from the server are long or double, so they are converted to T.
		public T Get<T>(string key)
		{
			object value = this[key];
			return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		public Task SaveAsync() => ParseServer.Complete(() => { ParseServer.Save(this); return true; });
	}
}
