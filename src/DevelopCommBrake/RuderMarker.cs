namespace DevelopCommBrake
{
	/// <summary> Ruder markers from S2 and S3 stroke records incl. the maximal # of strokes </summary>
	public enum RuderMarker
	{
		/// <summary>
		/// Markers are printable ASCII characters from 0x20 upward, so stroke records stay readable
		/// as text.
		/// </summary>
		STROKE_BEGIN   = 0x20, ///< ' ' ruder stroke false - begin of stroke record
		STROKE_MAX     = 0x21, ///< '!' maximum value of ruder force (max force per stroke)
		STROKE_END     = 0x22, ///< '"' ruder stroke complete - end of stroke record
		OVERFLOW       = 0x23, ///< '#' too  many strokes (overflow flag)
		STROKE_FAIL    = 0x24, ///< '$' ruder stroke failed - incomplete stroke
		/// <summary>
		/// STROKE_NUMBER is a count limit rather than a marker, 0x10000 being 65536 strokes.
		/// </summary>
		STROKE_NUMBER  = 0x10000, ///< max.#of stroke records
	};
} //namespace
