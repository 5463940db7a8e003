namespace Daily
{
	/// <summary>
	/// Phase of a timed activity as the server sends it (ActivityState.m_state, the m_phase of the
	/// activity messages): 0 is closed, anything above it means the activity is on.
	/// </summary>
	public enum ActivityState
	{
		normal = 0,
		starting,
		underway,
		waiting,
	}
}
