/*
 * Each LateUpdate rebuilds this object's local transform from a base pose captured in Awake,
 * combined with the local values of up to three source transforms.
 */
using UnityEngine;

public class SyncTransform : MonoBehaviour
{
	// 親の情報を同期するかどうか
	[SerializeField] private Transform	m_SyncPosition = null;
	[SerializeField] private Transform	m_SyncScale = null;
	[SerializeField] private Transform	m_SyncRotation = null;

	// 自分自身の基準位置
	private Vector3		m_base_pos = Vector3.zero;
	private Vector3		m_base_scl = Vector3.one;
	private Quaternion	m_base_quat = Quaternion.identity;

	// プロパティ.
	public Vector3 Position
	{
		get { return m_base_pos; }
		set { m_base_pos = value; }
	}
	public Vector3 Scale
	{
		get { return m_base_scl; }
		set { m_base_scl = value; }
	}
	public Quaternion Rotation
	{
		get { return m_base_quat; }
		set { m_base_quat = value; }
	}
	public Transform SyncPosition
	{
		get { return m_SyncPosition; }
		set { m_SyncPosition = value; }
	}
	public Transform SyncScale
	{
		get { return m_SyncScale; }
		set { m_SyncScale = value; }
	}
	public Transform SyncRotation
	{
		get { return m_SyncRotation; }
		set { m_SyncRotation = value; }
	}
	
	// 起動時（Awake）にキャッシュする
	void Awake()
	{
		// The base comes from the pose placed in the editor. A value set through Position, Scale
		// or Rotation before Awake is overwritten here.
		m_base_pos = transform.localPosition;
		m_base_scl = transform.localScale;
		m_base_quat = transform.localRotation;
	}
	
	// 同期処理.
	void LateUpdate()
	{
		if( m_SyncPosition != null )
		{
			// Position adds the source offset, scale multiplies per axis, and rotation is the
			// source rotation times the base. A null source restores the base value, so results do
			// not build up from frame to frame.
			transform.localPosition = m_SyncPosition.localPosition + m_base_pos;
		}
		else
		{
			transform.localPosition = m_base_pos;
		}
		if( m_SyncScale != null )
		{
			transform.localScale = Vector3.Scale( m_SyncScale.localScale , m_base_scl );
		}
		else
		{
			transform.localScale = m_base_scl;
		}
		if( m_SyncRotation != null )
		{
			transform.localRotation = m_SyncRotation.localRotation * m_base_quat;
		}
		else
		{
			transform.localRotation = m_base_quat;
		}
	}
}
