using UnityEngine;

/// <summary>
/// 数字表示: shows Number in the UILabel on its object.
/// </summary>
public class MenuCommonNumber : MonoBehaviour
{
	[SerializeField]
	private int m_number = 0;

	public int Number
	{
		get { return m_number; }
		set { m_number = value; }
	}

	/// <summary>
	/// 数字を表示に反映. _anime is true when a count-up draws it; the label is written the same way.
	/// </summary>
	public void UpdateNumberIcon( bool _anime )
	{
		UILabel label = GetComponent<UILabel>();
		if( label != null )
		{
			label.text = m_number.ToString();
		}
	}

	/// <summary>
	/// 数字を更新. Without anime it is drawn at once; with anime the MenuCommonNumberCountAnime on this
	/// object counts it up and tells this object when it ends.
	/// </summary>
	public void UpdateNumber( bool _anime )
	{
		if( !_anime )
		{
			UpdateNumberIcon( false );
			return;
		}

		MenuCommonNumberAnimeParam prm = new MenuCommonNumberAnimeParam();
		prm.owner		= this;
		prm.listener	= gameObject;
		SendMessage( "OnExecAnimation", prm );
	}
}
