using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Steps a coroutine by hand, outside any component. A yielded IEnumerator runs inside it and the
/// outer one resumes when it ends; any other yielded value (null, a WWW) ends the step.
/// </summary>
public class Coroutiner
{
	// Running routines, the innermost on top.
	private Stack<IEnumerator>	m_stack = new Stack<IEnumerator>();

	/// <summary>
	/// Sets the routine to run; nothing runs until MoveNext.
	/// </summary>
	public void Start( IEnumerator _routine )
	{
		m_stack.Clear();
		m_stack.Push( _routine );
	}

	/// <summary>
	/// Runs to the next yield that is not an IEnumerator. Returns false once the routine has ended.
	/// </summary>
	public bool MoveNext()
	{
		while( m_stack.Count > 0 )
		{
			IEnumerator routine = m_stack.Peek();
			if( !routine.MoveNext() )
			{
				// Ended: the outer routine goes on in this same step.
				m_stack.Pop();
				continue;
			}
			IEnumerator nested = routine.Current as IEnumerator;
			if( nested == null )
			{
				return true;
			}
			m_stack.Push( nested );
		}
		return false;
	}
}
