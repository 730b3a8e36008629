using UnityEngine;

/// <summary>
/// A list of text rows on a panel. Each id given to SetListText becomes one row object under this
/// one, drawn by UpdateUIListContentColume; the rows' touches come back through OnOperationEvent.
/// </summary>
public class L5UITextList : MonoBehaviour
{
	//=========================================
	// 列挙型・型
	//=========================================

	/// <summary>
	/// The touch event passed to OnOperationEvent.
	/// </summary>
	public enum OperateEvent
	{
		Down,	// 押した.
		Click,	// タップ.
		Drag,	// ドラッグ.
	}

	/// <summary>
	/// One touch event on a row: lastTouch is the screen position of the last press or click, and
	/// deltaDrag the row's last drag delta.
	/// </summary>
	public class OperateParam
	{
		public OperateEvent opEvent;
		public Vector2 lastTouch;
		public Vector2 deltaDrag;
	}

	/// <summary>
	/// Draws row _go for _index and _id.
	/// </summary>
	public delegate bool UpdateUIListContentColumeHandler( L5UITextList _ui, GameObject _go, int _index, string _id );
	/// <summary>
	/// Handles a touch event on row _go.
	/// </summary>
	public delegate void OperationEventHandler( L5UITextList _ui, OperateParam _prm, GameObject _go );

	//---------------------------------------
	// 公開変数
	//---------------------------------------

	public UpdateUIListContentColumeHandler	UpdateUIListContentColume;
	public OperationEventHandler			OnOperationEvent;

	//---------------------------------------
	// 内部変数
	//---------------------------------------

	// 行の高さ.
	[SerializeField]
	private float m_row_height = 40.0f;

	// 行のID.
	private string[] m_list_text = new string[ 0 ];
	// 行オブジェクト.
	private GameObject[] m_rows = new GameObject[ 0 ];
	// スクロール量（上へ正）.
	private float m_scroll = 0.0f;

	//=========================================
	// メンバ関数
	//=========================================

	//---------------------------------------
	// ゲーム開始前の初期化を行います.
	//---------------------------------------
	void Start()
	{
		UpdateList();
	}

	//---------------------------------------
	/// <summary>
	/// Keeps the row ids; the rows change at the next UpdateList.
	/// </summary>
	//---------------------------------------
	public void SetListText( string[] _list )
	{
		m_list_text = _list;
	}

	//---------------------------------------
	/// <summary>
	/// Rebuilds the rows from the ids, scrolled back to the top, and draws each.
	/// </summary>
	//---------------------------------------
	public void UpdateList()
	{
		// Destroyed at once, so only the new rows stand under the list from here on.
		foreach ( GameObject old in m_rows )
		{
			if ( old != null )
			{
				DestroyImmediate( old );
			}
		}

		m_scroll = 0.0f;
		m_rows = new GameObject[ m_list_text.Length ];
		for ( int i = 0; i < m_list_text.Length; i++ )
		{
			GameObject row = new GameObject();
			row.name = m_list_text[ i ];
			row.transform.parent = transform;
			row.transform.localPosition = Vector3.zero;
			row.AddComponent<UILabel>();
			row.AddComponent<L5UITextListContents>().ContentsID = m_list_text[ i ];
			row.AddComponent<L5UITextListButtonEvent>().ParentGameObject = gameObject;
			m_rows[ i ] = row;
		}
		LayoutRows();

		UpdateListText();
	}

	//---------------------------------------
	/// <summary>
	/// Draws the rows already there again.
	/// </summary>
	//---------------------------------------
	public void UpdateListText()
	{
		if ( UpdateUIListContentColume == null )
		{
			return;
		}

		for ( int i = 0; i < m_rows.Length; i++ )
		{
			UpdateUIListContentColume( this, m_rows[ i ], i, m_list_text[ i ] );
		}
	}

	//---------------------------------------
	/// <summary>
	/// Hides the panel. There is no closing animation, so it closes at once either way.
	/// </summary>
	//---------------------------------------
	public void ClosePanel( bool _immediate )
	{
		gameObject.SetActive( false );
	}

	//---------------------------------------
	// 行を上から並べます.
	//---------------------------------------
	private void LayoutRows()
	{
		for ( int i = 0; i < m_rows.Length; i++ )
		{
			m_rows[ i ].transform.localPosition = new Vector3( 0.0f, m_scroll - m_row_height * i, 0.0f );
		}
	}

	//---------------------------------------
	// 行からのメッセージ.
	//---------------------------------------
	void OnPressDown( GameObject _go )
	{
		SendOperation( OperateEvent.Down, _go );
	}

	void OnClick( GameObject _go )
	{
		SendOperation( OperateEvent.Click, _go );
	}

	void OnDrag( GameObject _go )
	{
		// A mostly vertical drag scrolls the rows, kept between the first row at the top and the
		// last row at the top.
		Vector2 delta = _go.GetComponent<L5UITextListButtonEvent>().LastDragDelta;
		if ( Mathf.Abs( delta.y ) > Mathf.Abs( delta.x ) )
		{
			float max_scroll = m_row_height * ( m_rows.Length - 1 );
			m_scroll += delta.y;
			if ( m_scroll < 0.0f ) { m_scroll = 0.0f; }
			if ( m_scroll > max_scroll ) { m_scroll = max_scroll; }
			LayoutRows();
		}

		SendOperation( OperateEvent.Drag, _go );
	}

	//---------------------------------------
	// 操作イベントを通知します.
	//---------------------------------------
	private void SendOperation( OperateEvent _event, GameObject _go )
	{
		if ( OnOperationEvent == null )
		{
			return;
		}

		L5UITextListButtonEvent button = _go.GetComponent<L5UITextListButtonEvent>();
		OperateParam prm = new OperateParam();
		prm.opEvent = _event;
		prm.lastTouch = button.LastTouchPos;
		prm.deltaDrag = button.LastDragDelta;
		OnOperationEvent( this, prm, _go );
	}
}
