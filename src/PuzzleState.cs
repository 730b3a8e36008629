using UnityEngine;

/// <summary>
/// パズルの状態 (LS_PUZZLE): the score and the HP that the heal effects restore.
/// </summary>
public class PuzzleState : MonoBehaviour
{
	/// <summary>Seconds a heal effect flies before it heals.</summary>
	public const float TIME_DISAPPEAR_HEAL = 0.5f;

	[SerializeField] private int	m_hp_max		= 100;	// HP上限
	[SerializeField] private int	m_hp			= 100;	// HP
	[SerializeField] private int	m_heal_value	= 10;	// 1回の回復量

	private int		m_score			= 0;
	private int		m_heal_count	= 0;	// 演出中の回復数

	public int Score { get { return m_score; } }
	public int HP { get { return m_hp; } }
	/// <summary>True while a heal effect that has healed has not yet ended.</summary>
	public bool IsHealing { get { return m_heal_count > 0; } }

	/// <summary>
	/// 点数加算.
	/// </summary>
	public void AddScore( int _score )
	{
		m_score += _score;
	}

	/// <summary>
	/// 回復: HP rises by the heal amount, up to its maximum, and a heal effect is counted in progress.
	/// </summary>
	public void ExecuteHeal()
	{
		m_hp = Mathf.Min( m_hp + m_heal_value, m_hp_max );
		++m_heal_count;
	}

	/// <summary>
	/// 回復演出終了.
	/// </summary>
	public void OnEndHealEffect()
	{
		--m_heal_count;
	}
}
