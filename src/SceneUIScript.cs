/*
 * Exposes a scene renderer and a filter texture, and lets other code swap the filter image or set
 * the camera depth. It works through references assigned in the inspector.
 */
using UnityEngine;

public class SceneUIScript : MonoBehaviour {

	//============================================================
	// Public variables
	//============================================================

	public SceneRenderer	  	sceneRenderer	 {get{return m_SceneRenderer ;} set {m_SceneRenderer  = value;}}
	public UITexture			filterTexture	 {get{return m_FilterTexture ;} set {m_FilterTexture  = value;}}

	//============================================================
	// SerializeField variables
	//============================================================

	[SerializeField] Camera			m_Camera;
	[SerializeField] SceneRenderer	m_SceneRenderer;
	[SerializeField] UITexture		m_FilterTexture;

	//============================================================
	// Public functions
	//============================================================

	public void SetFilterTexture (Texture _texture) {
		if (m_FilterTexture) {
			m_FilterTexture.mainTexture = _texture;
			// A null texture hides the filter object, and any other texture shows it. Both setters
			// do nothing when their reference is unassigned.
			m_FilterTexture.gameObject.SetActive (_texture != null);
		}
	}

	public void SetCameraDepth (float _dpt) {
		if (m_Camera) {
			m_Camera.depth = _dpt;
		}
	}
}
