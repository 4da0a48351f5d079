// Stand-in for the Parse server behind the Parse .NET SDK: an in-memory store of records, kept in the JSON-lines file named by PARSE_DATA_FILE, not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseServer
	{
		internal class Record
		{
			public string className;
			public string objectId;
			public Dictionary<string, object> fields = new Dictionary<string, object>();
		}

		private const string IdLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
		private static List<Record> store;

		// Clears the store and the logged-in user, then loads the data file again.
		public static void Reset()
		{
			ParseUser.CurrentUser = null;
			store = ReadFile();
		}

		internal static IEnumerable<Record> Records(string className)
		{
			store ??= ReadFile();
			return store.Where(r => r.className == className);
		}

		// A new instance holding a copy of the record, as a fetch from the server gives.
		internal static ParseObject Fetch(Record record)
		{
			ParseObject obj = record.className == "_User" ? new ParseUser() : new ParseObject(record.className);
			obj.ObjectId = record.objectId;
			foreach (KeyValuePair<string, object> field in record.fields)
				obj.fields[field.Key] = field.Value;
			return obj;
		}

		// Copies the object's fields into its record, numbers as long or double as they come back from the file.
		internal static void Save(ParseObject obj)
		{
			Record record = Records(obj.className).FirstOrDefault(r => r.objectId == obj.ObjectId);
			if (record == null && obj.ObjectId != null)
				throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No " + obj.className + " object has the id " + obj.ObjectId + ".");
			if (record == null)
			{
				record = new Record { className = obj.className, objectId = NewObjectId() };
				store.Add(record);
				obj.ObjectId = record.objectId;
			}
			foreach (KeyValuePair<string, object> field in obj.fields)
			{
				bool whole = Convert.GetTypeCode(field.Value) <= TypeCode.UInt64;
				record.fields[field.Key] = !IsNumber(field.Value) ? field.Value : whole ? (object)Convert.ToInt64(field.Value) : Convert.ToDouble(field.Value);
			}
			WriteFile();
		}

		internal static bool IsNumber(object value) => Convert.GetTypeCode(value) >= TypeCode.SByte && Convert.GetTypeCode(value) <= TypeCode.Decimal;

		// Runs the work now and hands back its result or exception as an already completed task. A data file that
		// can't be read or written fails the call as the SDK's connection failure, and the store forgets what it
		// could not keep.
		internal static Task<T> Complete<T>(Func<T> work)
		{
			try
			{
				return Task.FromResult(work());
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				store = null;
				return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ConnectionFailed, e.Message));
			}
			catch (Exception e)
			{
				return Task.FromException<T>(e);
			}
		}

		private static string NewObjectId()
		{
			string id = new string(Enumerable.Range(0, 10).Select(i => IdLetters[Random.Shared.Next(IdLetters.Length)]).ToArray());
			return store.Any(r => r.objectId == id) ? NewObjectId() : id;
		}

		// One JSON object a line: "className", "objectId", then the fields (strings, numbers, bools).
		private static List<Record> ReadFile()
		{
			List<Record> records = new List<Record>();
			string path = Environment.GetEnvironmentVariable("PARSE_DATA_FILE");
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
				return records;
			foreach (string line in File.ReadAllLines(path).Where(l => l.Trim().Length > 0))
			{
				Record record = new Record();
				foreach (KeyValuePair<string, JsonElement> property in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(line))
				{
					JsonElement value = property.Value;
					if (property.Key == "className")
						record.className = value.GetString();
					else if (property.Key == "objectId")
						record.objectId = value.GetString();
					else if (value.ValueKind == JsonValueKind.Number)
						record.fields[property.Key] = value.TryGetInt64(out long whole) ? (object)whole : value.GetDouble();
					else if (value.ValueKind == JsonValueKind.String)
						record.fields[property.Key] = value.GetString();
					else
						record.fields[property.Key] = value.ValueKind == JsonValueKind.Null ? null : (object)value.GetBoolean();
				}
				records.Add(record);
			}
			return records;
		}

		private static void WriteFile()
		{
			string path = Environment.GetEnvironmentVariable("PARSE_DATA_FILE");
			if (string.IsNullOrEmpty(path))
				return;
			File.WriteAllLines(path, store.Select(r => JsonSerializer.Serialize(
				new Dictionary<string, object> { { "className", r.className }, { "objectId", r.objectId } }.Concat(r.fields).ToDictionary(f => f.Key, f => f.Value))));
		}
	}
}
