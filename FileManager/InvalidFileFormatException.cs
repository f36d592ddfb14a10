/*
 * Exception that FileHandler.Open throws when stroke data cannot be decoded. The protected
 * serialization constructor lets it be rebuilt after crossing a serialization boundary.
 */
using System;
using System.Runtime.Serialization;

namespace FileManager
{
	[Serializable]
	public class InvalidFileFormatException : Exception, ISerializable
	{
		public InvalidFileFormatException()
		{
		}

		public InvalidFileFormatException(string message) : base(message)
		{
		}

		public InvalidFileFormatException(string message, Exception inner) : base(message, inner)
		{
		}

		protected InvalidFileFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
