/*
 * Relays UICamera click, press and drag events from this object to the assigned parent object by
 * SendMessage, passing this object as the argument. Before relaying, it records the touch position
 * or drag delta so that the receiver can read them back through LastTouchPos and LastDragDelta.
 */
using UnityEngine;

public class L5UITextListButtonEvent : MonoBehaviour
{
	[SerializeField]	
	private GameObject m_L5UITextListGameObject;		// L5UITextList를 갖고 있음.

	
	Vector2		m_last_drag_delta; 
	Vector2		m_last_touch_pos;
	
	public GameObject	ParentGameObject	{	get { return m_L5UITextListGameObject; } set { m_L5UITextListGameObject = value ; } } 
	public Vector2		LastDragDelta		{	get { return m_last_drag_delta; } } 
	public Vector2		LastTouchPos		{	get { return m_last_touch_pos; } } 
	
	void	OnClick() 
	{
		m_last_touch_pos	=	UICamera.currentTouch.pos;
		// DontRequireReceiver means the call raises no error if the parent has no matching
		// handler.
		m_L5UITextListGameObject.SendMessage("OnClick", this.gameObject,SendMessageOptions.DontRequireReceiver);		
	}
	
	void	OnPress( bool isDown )
	{
		m_last_touch_pos	=	UICamera.currentTouch.pos;
		if ( isDown )
		{
			m_L5UITextListGameObject.SendMessage("OnPressDown", this.gameObject,SendMessageOptions.DontRequireReceiver);					
		}
		else
		{
			m_L5UITextListGameObject.SendMessage("OnPressUp", this.gameObject,SendMessageOptions.DontRequireReceiver);
		}		
	}
	
	void	OnDrag( Vector2 delta )
	{
		// The delta is stored before the message is sent, so the handler reads the current drag.
		m_last_drag_delta	=	delta;
		m_L5UITextListGameObject.SendMessage("OnDrag", this.gameObject,SendMessageOptions.DontRequireReceiver);
	}
}
