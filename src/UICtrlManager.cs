using UnityEngine;

/// <summary>
/// The 2D/UI's display / controller manager.
/// </summary>
public class UICtrlManager {

	// instance (singleton).
	static UICtrlManager s_this;

	// is disable control state.
	bool[] m_is_disable_control = new bool[ 1 ];

	// accessor.
	public static UICtrlManager Instance { 
		get { 
			return s_this; 
		} 
	}

	/// <summary>
	/// Initializes this instance.
	/// </summary>
	public void Initialize() {
		// already created.
		if ( s_this != null ) {
			// The first instance to call Initialize stays the singleton; later instances are
			// ignored and never receive control changes.
			return;
		}

		// alloc instance.
		s_this = this;

		return;
	}

	//------------------------- EnableControl
	/// <summary>
	/// Enables the control 2D/UI display.
	/// </summary>
	/// <param name="type">Type.</param>
	public static void EnableControl( ControlType type = ControlType.Menu ) {

		// never created.
		if( Instance == null ) {
			// Calls made before Initialize are dropped, so no flag is recorded for them.
			return;
		}

		// enable.
		Instance.ChangeControl( true, type );

		return;
	}

	/// <summary>
	/// Disables the control 2D/UI display.
	/// </summary>
	/// <param name="type">Type.</param>
	public static void DisableControl( ControlType type = ControlType.Menu ) {

		// never created.
		if( Instance == null ) {
			return;
		}

		// disable.
		Instance.ChangeControl( false, type );

		return;
	}

	//------------------------- ChangeControl.
	/// <summary>
	/// Changes the control.
	/// </summary>
	/// <param name="is_enable">If set to <c>true</c> is enable.</param>
	/// <param name="type">Type.</param>
	void ChangeControl ( bool is_enable, ControlType type = ControlType.Menu ) {
		// set mis disable id.
		m_is_disable_control[ ( int )type ] = !is_enable;		
		
		// menu.
		if ( type == ControlType.Menu ) {
			// search all NGUI's camera.
			UICamera[] cameras = Object.FindObjectsOfType( typeof( UICamera ) ) as UICamera[];
			
			// change state.
			foreach( UICamera cam in cameras ) {
				// The flag is stored for every type, but cameras are switched only for Menu.
				// FindObjectsOfType skips inactive objects, so their cameras keep their state.
				if ( cam != null ) {
					// disable.
					if ( !is_enable ) {
						SwitchControlUICamera( cam, false );
					}
					// enable.
					else if ( is_enable ) {
						SwitchControlUICamera( cam, true );
					}
				}
			}
		}	
	}

	/// <summary>
	/// Switchs the control user interface camera.
	/// </summary>
	/// <param name="cm">Cm.</param>
	/// <param name="is_enable">If set to <c>true</c> is enable.</param>
	void SwitchControlUICamera( UICamera cm, bool is_enable ) {
		// Only the NGUI UICamera component is toggled; the Camera itself keeps rendering, so the
		// UI stays visible but stops handling input.
		cm.enabled = is_enable;
	}

	//------------------------- Getter.
	/// <summary>
	/// Determines whether this instance is enable control the specified type.
	/// </summary>
	/// <returns><c>true</c> if this instance is enable control the specified type; otherwise, <c>false</c>.</returns>
	/// <param name="type">Type.</param>
	public static bool IsEnableControl( ControlType type = ControlType.Menu ) {
		// non singleton.
		if ( Instance == null ) {
			// Before any instance is registered, control always reports as enabled.
			return true;
		}

		// The flag array has one slot, so a type whose int value is not 0 throws
		// IndexOutOfRangeException here and in ChangeControl.
		return !s_this.m_is_disable_control[ ( int )type ];
	}
}
