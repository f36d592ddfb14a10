using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace FileManager
{
	/// <summary>
	/// Thrown when a file cannot be decoded as ink strokes. The protected constructor lets the
	/// exception deserialize across serialization boundaries.
	/// </summary>
	[Serializable]
	public class InvalidFileFormatException : Exception, ISerializable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public InvalidFileFormatException()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InvalidFileFormatException(string message) : base(message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InvalidFileFormatException(string message, Exception inner) : base(message, inner)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected InvalidFileFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
