/*
 * Carries a ConsistencyCalculationFailureReason alongside the message, so callers can branch on
 * why a consistency calculation failed. Constructors that take no reason set it to Unknown.
 */
namespace GalriRa.AnalysisEngine.Coaching.Exceptions
{
	using TimeRegions;

	public class ConsistencyCalculationException: CoachingException
	{
		public ConsistencyCalculationException()
		{
			Reason = ConsistencyCalculationFailureReason.Unknown;
		}

		public ConsistencyCalculationException(string message): base(message)
		{
			Reason = ConsistencyCalculationFailureReason.Unknown;
		}

		public ConsistencyCalculationException(string message, Exception innerException) : base(message, innerException)
		{
			Reason = ConsistencyCalculationFailureReason.Unknown;
		}

		/// <summary>
		/// This constructor passes no message, so the base exception supplies its default message.
		/// </summary>
		public ConsistencyCalculationException(ConsistencyCalculationFailureReason reason)
		{
			Reason = reason;
		}

		public ConsistencyCalculationException(string message, ConsistencyCalculationFailureReason reason) : base(message)
		{
			Reason = reason;
		}

		/// <summary>
		/// The property can be set after construction, so the reason can still be changed on an
		/// exception that already exists.
		/// </summary>
		public ConsistencyCalculationFailureReason Reason { get; set; }
	}
}
