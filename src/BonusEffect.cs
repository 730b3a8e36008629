using UnityEngine;

public class BonusEffect : MonoBehaviour {
	
	//============================================================
	// Instance(Child Object) Reference
	//============================================================
	public TweenScale			m_tween_scl;
	public TweenAlpha			m_tween_alp;
	public UISprite				m_sprite;

	//============================================================
	// Private variables.
	//============================================================
	int		m_step;
	
	Vector3		m_base_pos			=	Vector3.zero;

	//------------------------- Awake.
	public void Awake() {
	
	}
	
	//------------------------- Setup.
	public void Setup ( Vector2 _pos, GameObject _parent ) {
		// set (current & first) position.
		m_base_pos	=	( Vector3 )_pos;

		// parent.
		this.transform.parent	=	_parent.transform;
		// Local z is fixed at -4; CrossEffect uses -3. HealEffect starts at -5 and moves at its
		// base z, 0, once it runs.
		this.transform.localPosition = new Vector3( m_base_pos.x, m_base_pos.y, -4.0f );
	}
	
	//------------------------- Update.
	public void Update() {
		// Step 0 idles until EffectEnd is called; the object is destroyed on the next Update after
		// that.
		switch( m_step ) {
		case 0:
			break;

		case 1:
			Destroy( this.gameObject );
			break;
		}
	}
	
	//============================================================
	// Process
	//============================================================
	public void EffectEnd () {
		// Destruction is deferred to Update rather than done here.
		m_step	=	1;
	}
}
