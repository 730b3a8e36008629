/*
 * Detects a flick gesture from press, drag and release callbacks and reports it. A press taken
 * while enabled resets the state, and each drag adds a delta, adjusted for resolution and scaled,
 * to a running total. On release, a flick is recognised if the last delta is long enough, or else
 * if the total movement reaches half of m_Size on an axis. The result is stored for the IsFlicked
 * and FlickDir properties and, when m_Object is set, sent to it as a Flick under m_MethodName.
 * Awake must find the nearest UIRoot ancestor first, because drag deltas are adjusted with it.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// MenuFlickクラス.
/// </summary>
///////////////////////////////////////////////////////////////////////////////////////////
public class MenuFlick : MonoBehaviour
{
  /// <summary>
  /// Payload passed as the SendMessage argument, so the receiver's method must take a single
  /// parameter of this type.
  /// </summary>
  [System.Serializable]
  public class Flick
  {
    public bool m_is_flicked_x = false;
    public bool m_is_flicked_y = false;
    public float m_flicked_dir_x = 0.0f;
    public float m_flicked_dir_y = 0.0f;
  }

  /// <summary>
  /// True only from a press accepted while enabled until its release; it gates both drag
  /// accumulation and the release evaluation.
  /// </summary>
  private bool m_is_press = false;

  
  //--------------------------------------------------------
  /// <summary>フリック判定サイズ</summary>
  //--------------------------------------------------------
  [SerializeField]
  private Vector2 m_Size = new Vector2( 640 , 1136 );

  public Vector2 Size
  {
    get{ return m_Size; }
    set{ m_Size = value; }
  }

  //--------------------------------------------------------
  /// <summary>フリックとみなす速度の下限</summary>
  //--------------------------------------------------------
  [SerializeField]
  private float m_Acceleration = 10.0f;


  //-------------------------------------------------------
  /// <summary>p_ui_rootオブジェクト</summary>
  //-------------------------------------------------------
  private UIRoot m_root = null;

  public UIRoot Root
  {
    get{ return m_root; }
    set{ m_root = value; }
  }
  
  Vector2    m_move  = Vector2.zero; // 移動距離の合計
  Vector2    m_speed = Vector2.zero; // 最後のドラッグデルタベクトル（速さとして流用）

  
  bool m_is_flicked_x = false;            // 左右何れかにフリックしたかどうか.
  bool m_is_flicked_y = false;            // 上下に フリックしたかどうか.

  public bool IsFlickedX{ get{ return m_is_flicked_x; } }
  public bool IsFlickedY{ get{ return m_is_flicked_y; } }
  public bool IsFlicked{ get{ return IsFlickedX || IsFlickedY; } }


  float m_flicked_dir_x = 0.0f;            // x軸　1 左 -1 右  0 ドラッグ中
  float m_flicked_dir_y = 0.0f;            // y軸　1 下 -1 上  0 ドラッグ中

  public float FlickDirX{ get{ return m_flicked_dir_x; } }
  public float FlickDirY{ get{ return m_flicked_dir_y; } }

  //--------------------------------------------------------
  /// <summary>スケール</summary>
  //--------------------------------------------------------
  [SerializeField]
  private Vector2 m_Scale = Vector2.one;

  public Vector2 Scale
  {
    get{ return m_Scale; }
    set{ m_Scale = value; }
  }

  //--------------------------------------------------------
  /// <summary>オブジェクト</summary>
  //--------------------------------------------------------
  [SerializeField]
  private GameObject m_Object = null;

  public GameObject Object
  {
    get{ return m_Object; }
    set{ m_Object = value; }
  }


  //--------------------------------------------------------
  /// <summary>呼ぶメソッド名</summary>
  //--------------------------------------------------------
  [SerializeField]
  private string m_MethodName = "OnFlicked";

  //---------------------------------------------------------
  /// <summary>初期化</summary>
  //---------------------------------------------------------
  void Awake()
  {
    // Walks from this object up through its ancestors to the top-most transform, which is checked
    // too; m_root stays null if no UIRoot is found.
    for( Transform cur_tm=base.gameObject.transform ; cur_tm!=null ; cur_tm=cur_tm.parent ){
      UIRoot root = cur_tm.gameObject.GetComponent<UIRoot>();
      if( root != null ){
        m_root = root;
        break;
      }
    }//end for
  }//end Awake()

  //---------------------------------------------------------
  /// <summary>プレス中</summary>
  //---------------------------------------------------------
  private void OnPress( bool _pressed )
  {
    // A press arriving while disabled resets nothing and is not recorded, so the matching release
    // skips evaluation.
    if( _pressed == true && this.enabled == true ){

      //  プレス開始時はリセットする.
      m_move        = Vector2.zero;
      m_speed       = Vector2.zero;
      m_is_flicked_x = false;
      m_is_flicked_y = false;
      m_flicked_dir_x = 0.0f;
      m_flicked_dir_y = 0.0f;

    }else if( _pressed == false && m_is_press == true ){


      // Only the final drag event's delta is measured, not an average. For example, m_speed (6, 8)
      // gives 10, which meets the default threshold of 10.
      float velocity = Vector2.Distance( Vector2.zero , m_speed );

	    if( velocity >= m_Acceleration ){
        // x、y軸のスピードを比較して、大きい方を正式なフリック方向にする.
        if( Mathf.Abs( m_speed.x ) >= Mathf.Abs( m_speed.y ) ){
          // A tie between the two components goes to the x axis.
          m_is_flicked_x = true;
	        // The axis comes from the last delta, but the sign comes from the total movement.
	        // Mathf.Sign returns 1 for zero.
	        m_flicked_dir_x = Mathf.Sign( m_move.x );
        }else{
          m_is_flicked_y = true;
	        m_flicked_dir_y = Mathf.Sign( m_move.y );
        }


        //-------------------------------------
        // >> フリックで呼ぶメソッドを呼び出す.
        //-------------------------------------
        if( m_Object != null ){
          // A fresh object carries a copy of the four result values to the receiver.
          Flick data      = new Flick();
          data.m_is_flicked_x  = this.m_is_flicked_x;
          data.m_is_flicked_y  = this.m_is_flicked_y;
          data.m_flicked_dir_x = this.m_flicked_dir_x;
          data.m_flicked_dir_y = this.m_flicked_dir_y;
          m_Object.SendMessage( m_MethodName , data , SendMessageOptions.DontRequireReceiver );
        }
        //-------------------------------------
        //<<----------------------------------
      }


      //---------------------------------------------------
      // スピード判定でフリック判定ができなかった場合は、
	    // 一定の範囲以上の位置にあるときを判定に使用する.
      //---------------------------------------------------
      if( ( m_is_flicked_x==false )&&
          ( m_is_flicked_y==false ) ){

        // Fallback for slow drags, using the total distance moved since the press.
        float abs_x = Mathf.Abs( m_move.x );
        float abs_y = Mathf.Abs( m_move.y );


        bool over_x = false;
        bool over_y = false;
        // With the default size of 640 by 1136, this needs at least 320 on x or 568 on y.
        if( abs_x >= ( m_Size.x / 2.0f ) ){
          over_x = true;
        }
        if( abs_y >= ( m_Size.y / 2.0f ) ){
          over_y = true;
        }

        if( ( over_x == true  )&& ( over_y == false ) ){   // x軸だけ範囲外
          m_is_flicked_x = true;
          m_flicked_dir_x = Mathf.Sign( m_move.x );
        }else if( ( over_x == false )&& ( over_y == true  ) ){ // y軸だけ範囲外
          m_is_flicked_y = true;
	        m_flicked_dir_y = Mathf.Sign( m_move.y );
        }else if( ( over_x == true  )&& ( over_y == true  ) ){ // 両方範囲外.
          // When both axes pass the limit, the larger total movement wins, and a tie goes to x.
          if( abs_x >= abs_y ){
            m_is_flicked_x = true;
            m_flicked_dir_x = Mathf.Sign( m_move.x );
          }else{
            m_is_flicked_y = true;
	          m_flicked_dir_y = Mathf.Sign( m_move.y );
          }
         }

        // Each case above that sets over_x or over_y records a flick, so this sends a result only
        // when one was found.
        if( ( over_x == true )||( over_y == true ) ){
          //-------------------------------------
          // >> フリックで呼ぶメソッドを呼び出す.
          //-------------------------------------
          if( m_Object != null ){
            Flick data       = new Flick();
            data.m_is_flicked_x  = this.m_is_flicked_x;
            data.m_is_flicked_y  = this.m_is_flicked_y;
            data.m_flicked_dir_x = this.m_flicked_dir_x;
            data.m_flicked_dir_y = this.m_flicked_dir_y;
            m_Object.SendMessage( m_MethodName , data , SendMessageOptions.DontRequireReceiver );
          }
          //-------------------------------------
          //<<----------------------------------
        }
      }

    }

    // Stored last, so drags arriving after release are ignored by OnDrag. A press while disabled is
    // not taken, and neither are its drags and release.
    m_is_press = _pressed && this.enabled;
  }//end OnPress()



  //---------------------------------------------------------
  /// <summary>ドラッグ中</summary>
  //---------------------------------------------------------
  private void OnDrag( Vector2 _delta )
  {
    // Drags outside an accepted press, including those after release, do not change the totals.
    if( m_is_press == false ) return ;
    if( this.enabled == false ) return ;

    // ドラッグ判定を行い終わってたら、これ以降判定しない.
    if( m_is_flicked_x == true ) return ;
    if( m_is_flicked_y == true ) return ;

    //-------------------------------------------------------------
    // 解像度対応デルタベクトル.
    //-------------------------------------------------------------
    Vector2 delta_pos = NGUIUtilPos.GetAdjustRation( m_root ) * _delta;

    // This delta is not divided by elapsed time, so the speed used on release is simply how far
    // the last drag event moved after the resolution ratio and the m_Scale factor per axis.
    m_speed  = Vector2.Scale( delta_pos , m_Scale );

    // The total uses the same scaled units, so the half-size fallback compares against m_Size in
    // those units.
    m_move += m_speed;
  }
}
