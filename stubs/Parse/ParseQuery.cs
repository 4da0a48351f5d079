// Stand-in for the Parse .NET SDK's ParseQuery<T>: an immutable query run against ParseServer's store, not the real SDK.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		private readonly string className;
		private readonly Func<Dictionary<string, object>, bool>[] filters;
		private readonly string orderKey;
		private readonly int limit;

		internal ParseQuery(string className, Func<Dictionary<string, object>, bool>[] filters = null, string orderKey = null, int limit = -1)
		{
			this.className = className;
			this.filters = filters ?? new Func<Dictionary<string, object>, bool>[0];
			this.orderKey = orderKey;
			this.limit = limit;
		}

		// An object without the key never matches. Numbers compare by value, strings ordinally.
		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			return Where(f => f.TryGetValue(key, out object v) && (ParseServer.IsNumber(v) && ParseServer.IsNumber(value) ? Compare(v, value) == 0 : Equals(v, value)));
		}

		public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value)
		{
			return Where(f => f.TryGetValue(key, out object v) && ParseServer.IsNumber(v) && ParseServer.IsNumber(value) && Compare(v, value) >= 0);
		}

		public ParseQuery<T> OrderByDescending(string key) => new ParseQuery<T>(className, filters, key, limit);

		public ParseQuery<T> Limit(int count) => new ParseQuery<T>(className, filters, orderKey, count);

		public Task<IEnumerable<T>> FindAsync()
		{
			// The query runs on the calling thread and the task comes back already finished,
			// unlike the SDK, which waits on the network.
			return ParseServer.Complete<IEnumerable<T>>(() =>
			{
				IEnumerable<ParseServer.Record> found = Matching();
				if (orderKey != null)
					found = found.OrderByDescending(r => r.fields.GetValueOrDefault(orderKey), Comparer<object>.Create(Compare));
				// Without a Limit call the limit stays -1 and every match comes back here, whereas
				// a Parse server caps a find at 100 results by default.
				if (limit >= 0)
					found = found.Take(limit);
				return found.Select(r => (T)ParseServer.Fetch(r)).ToList();
			});
		}

		// The limit does not apply to a count.
		public Task<int> CountAsync() => ParseServer.Complete(() => Matching().Count());

		public Task<T> GetAsync(string objectId)
		{
			return ParseServer.Complete(() =>
			{
				ParseServer.Record record = Matching().FirstOrDefault(r => r.objectId == objectId);
				if (record == null)
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No " + className + " object has the id " + objectId + ".");
				return (T)ParseServer.Fetch(record);
			});
		}

		private ParseQuery<T> Where(Func<Dictionary<string, object>, bool> filter) => new ParseQuery<T>(className, filters.Append(filter).ToArray(), orderKey, limit);

		private IEnumerable<ParseServer.Record> Matching() => ParseServer.Records(className).Where(r => filters.All(f => f(r.fields)));

		// Numbers by value and strings ordinally; otherwise missing values sort lowest, then other values, numbers, strings.
		private static int Compare(object a, object b)
		{
			if (ParseServer.IsNumber(a) && ParseServer.IsNumber(b))
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			if (a is string && b is string)
				return string.CompareOrdinal((string)a, (string)b);
			return Rank(a).CompareTo(Rank(b));
		}

		private static int Rank(object value) => value == null ? 0 : ParseServer.IsNumber(value) ? 2 : value is string ? 3 : 1;
	}
}
