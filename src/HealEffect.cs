/*
 * Flies a heal sprite along a curve to a random x within ±100 at height 560, then triggers the
 * heal. Setup links the puzzle's PuzzleState and precomputes the path. Update moves the sprite
 * over PuzzleState.TIME_DISAPPEAR_HEAL seconds, then calls ExecuteHeal and plays the scale and
 * alpha tweens. After EffectEnd, the next Update calls OnEndHealEffect and destroys the object.
 */
using UnityEngine;

public class HealEffect : MonoBehaviour {
	
	//============================================================
	// Instance(Child Object) Reference
	//============================================================
	public TweenScale			m_tween_scl;
	public TweenAlpha			m_tween_alp;
	public UISprite				m_sprite;

	//============================================================
	// Private variables.
	//============================================================
	PuzzleState		m_puzzle_state;
	float			m_time;
	int				m_step;
	float m_coef_quad;
	float m_coef_lin;
	float m_coef_const;
	
	Vector3		m_base_pos			=	Vector3.zero;
	Vector3     m_dst_pos           =   Vector3.zero;

	//------------------------- Awake.
	public void Awake() {
	
	}
	
	//------------------------- Setup.
	public void Setup ( Vector2 _pos, GameObject _parent ) {

		// set game state.
		GameObject puzzle = GameObject.Find("LS_PUZZLE");

		// LS_PUZZLE.
		if( puzzle == null ) {
			puzzle = GameObject.Find( "LS_PUZZLE(Clone)" );
		}

		// Setup needs an object named LS_PUZZLE or LS_PUZZLE(Clone) that carries a PuzzleState.
		m_puzzle_state = puzzle.GetComponent< PuzzleState >();

		// set (current & first) position.
		m_base_pos	=	( Vector3 )_pos;

		// parent.
		this.transform.parent	=	_parent.transform;
		this.transform.localPosition = new Vector3( m_base_pos.x, m_base_pos.y, -5.0f );

        // scale : 104 * 95.
        this.transform.localScale = new Vector3( 104.0f, 95.0f, 1.0f );

        // set dst.
        m_dst_pos.x = UnityEngine.Random.Range(-100.0f, 100.0f);
        m_dst_pos.y = 560.0f;
        m_dst_pos.z = -2.0f;

        // Height follows y(t) = a·t² + b·t + y0 with b ≈ -4a/3, so it rises past 560 before
        // settling near it. With a start y of 0: a = -1680, b ≈ 2239.4, the peak is about 746 at t
        // ≈ 0.67, and y ≈ 559.4 at t = 1.
        m_coef_quad = 3.0f * ( m_base_pos.y - m_dst_pos.y );
        m_coef_lin = -1.333f * m_coef_quad;
        m_coef_const = m_base_pos.y;

		m_step = 0;
		m_time = 0f;
	}
	
	//------------------------- Update.
	public void Update() {
		switch( m_step ) {
		case 0:
			m_time += Time.deltaTime;
                
			if( m_time < PuzzleState.TIME_DISAPPEAR_HEAL ) {

                float t = m_time / PuzzleState.TIME_DISAPPEAR_HEAL;

                Vector3 tmpPos = Vector3.zero;

                tmpPos.x = m_base_pos.x + ( m_dst_pos.x - m_base_pos.x ) * t;
                tmpPos.y = t * ( m_coef_quad * t + m_coef_lin ) + m_coef_const;
                // The base z is 0 because _pos is a Vector2, so m_dst_pos.z plays no part in the
                // motion.
                tmpPos.z = m_base_pos.z;
                
                this.transform.localPosition = tmpPos;
			}
			else {


				// heal.
				m_puzzle_state.ExecuteHeal();

				// tween scale.
					m_tween_scl.Reset(); m_tween_scl.Play( true );

				// tween alpha.
					m_tween_alp.Reset(); m_tween_alp.Play( true );


				// Step 1 idles until EffectEnd sets step 2.
				m_step	=	1;
			}
			break;

		case 1:
			// none.
			break;

		case 2:
			// end.
			m_puzzle_state.OnEndHealEffect();

			Destroy( this.gameObject );

			break;

		}
	}

	//============================================================
	// Process
	//============================================================
	public void Action ( string _spr_name, int _clr_type ) {
	}

	public void EffectEnd () {
		m_step	=	2;
	}
}
