/*
 * Relays the click, press and drag callbacks this object receives to the GameObject of the
 * assigned MenuDrag, using the same method names and arguments, so that object reacts as if it had
 * been touched itself. When no MenuDrag is assigned, each event is dropped.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// MenuDragEventクラス.
/// </summary>
///////////////////////////////////////////////////////////////////////////////////////////
public class MenuDragEvent : MonoBehaviour
{
  ///////////////////////////////////////////////////////////////////////////////////////////
  /// <summary>Drag</summary>
  ///////////////////////////////////////////////////////////////////////////////////////////
  [SerializeField]
  private MenuDrag m_Drag = null;

  //---------------------------------------------------
  /// <summary>Drag</summary>
  //---------------------------------------------------
  public MenuDrag Drag
  {
    get{ return m_Drag; }
    set{ m_Drag = value; }
  }


  /// <summary>クリック</summary>
  private void OnClick()
  {
    if( m_Drag != null ){
      // DontRequireReceiver means a target without a method of this name is skipped silently
      // instead of logging an error.
      m_Drag.gameObject.SendMessage( "OnClick" , null , SendMessageOptions.DontRequireReceiver );
    }
  }

  /// <summary>プレス</summary>
  private void OnPress( bool _press )
  {
    if( m_Drag != null ){
      m_Drag.gameObject.SendMessage( "OnPress" , _press , SendMessageOptions.DontRequireReceiver );
    }
  }
    

  /// <summary>ドラッグ</summary>
  private void OnDrag( Vector2 _delta )
  {
    if( m_Drag != null ){
      m_Drag.gameObject.SendMessage( "OnDrag" , _delta , SendMessageOptions.DontRequireReceiver );
    }
  }

}
