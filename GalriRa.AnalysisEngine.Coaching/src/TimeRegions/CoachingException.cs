/*
 * Acts as the base exception for coaching failures, with the usual message and inner-exception
 * constructors. It also has the serialization constructor, which is left out of coverage.
 */
namespace GalriRa.AnalysisEngine.Coaching.TimeRegions
{
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.Serialization;

	public class CoachingException: Exception
	{
		public CoachingException(string message): base(message)
		{
		}

		public CoachingException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public CoachingException()
		{
		}

		[ExcludeFromCodeCoverage]
		protected CoachingException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
