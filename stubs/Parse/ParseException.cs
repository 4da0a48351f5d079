// Stand-in for the Parse .NET SDK's ParseException: a plain exception carrying a Parse error code, not the real SDK.
using System;

namespace Parse
{
	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			ConnectionFailed = 100,
			ObjectNotFound = 101,
			InvalidLinkedSession = 251
		}

		public ErrorCode Code { get; private set; }

		internal ParseException(ErrorCode code, string message) : base(message)
		{
			Code = code;
		}
	}
}
