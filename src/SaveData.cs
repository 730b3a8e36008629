/// <summary>
/// The player's saved values. Nothing saves or loads them, so they live in memory until the
/// process ends.
/// </summary>
public class SaveData
{
	//---------------------------------------
	// 内部変数
	//---------------------------------------

	// インスタンス（初回アクセスで作成）.
	private static SaveData s_Instance = null;

	public static SaveData Instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = new SaveData();
			}
			return s_Instance;
		}
	}

	public bool		m_tutorial_view = false;			// チュートリアルを見たか.
	public bool		m_bgm_enable = true;				// BGMを鳴らすか.
	public bool		m_se_enable = true;					// SEを鳴らすか.
	public int		m_clear_count = 0;					// パズルのクリア回数.
	public int		m_combo_max = 0;					// コンボの最大数.
	public int		m_score_max = 0;					// ハイスコア.
	public bool[]	m_chara_enable = new bool[ 5 ];		// キャラ開示状態.
	public int[]	m_chara_clear_num = new int[ 5 ];	// キャラクリア回数.
}
