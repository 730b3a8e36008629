using System.Collections;

/// <summary>
/// Steps a coroutine by hand, outside any component. Each step runs it to its next yield; the
/// yielded value (null, a WWW) is not waited for.
/// </summary>
public class Coroutiner
{
	// The routine that is run.
	private IEnumerator	m_routine;

	/// <summary>
	/// Sets the routine to run; nothing runs until MoveNext.
	/// </summary>
	public void Start( IEnumerator _routine )
	{
		m_routine = _routine;
	}

	/// <summary>
	/// Runs to the next yield. Returns false once the routine has ended.
	/// </summary>
	public bool MoveNext()
	{
		return m_routine.MoveNext();
	}
}
