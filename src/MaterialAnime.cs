/// <summary>
/// Material animation read by MaterialAnimeParser: per object and material, a list of animated
/// values, each with its keyframes. It only holds the data.
/// </summary>
public class MaterialAnime
{
	// アニメタイプ
	public enum AnimeType
	{
		Alpha,		// 不透明度
		Color,		// 色
		TexUVOfs,	// テクスチャ位置UV
		TexUOfs,	// テクスチャ位置U
		TexVOfs,	// テクスチャ位置V
		TexUVScl,	// テクスチャサイズUV
		TexUScl,	// テクスチャサイズU
		TexVScl,	// テクスチャサイズV
	}

	// フレームデータ
	public class FrameData
	{
		public float	m_frame;		// フレーム.
		/// <summary>
		/// As many values as the owning AnimeData's m_value_num.
		/// </summary>
		public float[]	m_value;
	}

	// アニメデータ
	public class AnimeData
	{
		public AnimeType	m_type;			// アニメタイプ.
		public int			m_value_num;	// 1フレームの値数.
		/// <summary>
		/// Projection index of the texture types; unused for Alpha and Color.
		/// </summary>
		public int			m_proj_idx;
		public FrameData[]	m_frame_list;	// フレームリスト.
	}

	// オブジェクトデータ
	public class ObjectData
	{
		/// <summary>
		/// Empty when the script named only the material.
		/// </summary>
		public string		m_object_name = string.Empty;
		public string		m_material_name = string.Empty;
		public AnimeData[]	m_anime_data_list;	// アニメデータリスト.
	}

	private ObjectData[]	m_object_list = new ObjectData[0];
	private string			m_motion_name = string.Empty;
	private float			m_step_time = 1.0f;

	// プロパティ.
	public ObjectData[] ObjectList
	{
		get { return m_object_list; }
		set { m_object_list = value; }
	}
	public string MotionName
	{
		get { return m_motion_name; }
		set { m_motion_name = value; }
	}
	/// <summary>
	/// Time of one frame step.
	/// </summary>
	public float StepTime
	{
		get { return m_step_time; }
		set { m_step_time = value; }
	}
}
