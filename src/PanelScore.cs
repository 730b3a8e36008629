/*
 * Shows a score popup that rises 30 units from the given position, then adds its score to the
 * puzzle's total after a short delay. Setup must run before FixedUpdate, because it caches the
 * puzzle state that FixedUpdate credits.
 */
using UnityEngine;

public class PanelScore : MonoBehaviour {
	public static float SCORE_ADD_RUG = 0.3f;
	
	private PuzzleState m_puzzle_state;
	public MenuCommonNumber	m_score_obj;			// 点数
	public TweenPosition m_tween_pos;
	private float m_time;
	private int			m_score;
	
	public void  Awake (){
	}
	
	public void Setup( Vector2 _pos, int _score, GameObject _parent )
	{
		GameObject puzzle = GameObject.Find( "LS_PUZZLE" );
		if( puzzle == null ) {
			puzzle = GameObject.Find( "LS_PUZZLE(Clone)" );
		}
		
		m_puzzle_state = puzzle.GetComponent<PuzzleState>();
		
		transform.parent = _parent.transform;
		transform.localScale	= Vector3.one;
		
		m_tween_pos.from = new Vector3( _pos.x, _pos.y, -6.0f );
		m_tween_pos.to	 = new Vector3( _pos.x, _pos.y + 30.0f, -6.0f );
		
		m_score_obj.Number	= _score;
		m_score_obj.UpdateNumber( false );
		
		m_score	= _score; 
		
		m_time	= 0.0f;
	
	
	}
	
	public void FixedUpdate () 
	{
		float prev_time = m_time;
		m_time += Time.deltaTime;
		// Fires only on the step where the timer crosses the delay, so the score is added once
		// rather than every step.
		if( m_time >= SCORE_ADD_RUG && prev_time < SCORE_ADD_RUG )
		{
			m_puzzle_state.AddScore(m_score);
		}
	}
	
	public void EffectEnd()
	{
		Destroy( gameObject );
	}
}
