/*
 * Base type for game data built from a text asset: subclasses override Build to fill their tables
 * and Clear to empty them. The nested Collection keys each value by an int, or by a string's
 * GetHashCode, in a hashtable and also stages it in a list. Setup appends the staged values to the
 * read-only Array. So after Add, Search and IsRegist see a value at once, but Array, Count and the
 * indexer see it only after Setup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// ゲームデータスクリプト 基底
/// </summary>
public class GDSBase
{
	/// コレクション
	public class Collection<TValue>
	{
	  public ReadOnlyCollection<TValue>	Array { get { return m_array; } }
	  public int						Count { get { return m_array.Count; } }
	  public TValue						this[int _idx] { get { return m_array[_idx]; } }

	  public TValue						Search(string _name) { return Search(_name.GetHashCode()); }
	  /// <summary>
	  /// Returns default (null for reference types) for a missing key rather than throwing.
	  /// </summary>
	  public TValue						Search(int _key) { return !m_table.ContainsKey(_key) ? default(TValue) : (TValue)m_table[_key]; }
	  public bool						IsRegist(string _name) { return IsRegist(_name.GetHashCode()); }
	  public bool						IsRegist(int _key) { return m_table.ContainsKey(_key); }

	  public void						Clear()
	  {
		m_table.Clear();
		m_temp_list.Clear();
		m_array = new ReadOnlyCollection<TValue>(new TValue[0]);
	  }
	  public void						Add(string _name, TValue _value) { Add(_name.GetHashCode(), _value); }
	  public void						Add(int _key, TValue _value)
	  {
		// Hashtable.Add throws on a duplicate key, so two names with equal hash codes cannot both
		// be added.
		m_table.Add(_key, _value);
		m_temp_list.Add(_value);
	  }
	
	  public void						Setup()
	  {
		// Builds a new array of old plus staged values, keeping earlier set-up values first and in
		// their original order.
		TValue[] temp_array = new TValue[m_array.Count + m_temp_list.Count];
		if(temp_array != null)
		{
		  m_array.CopyTo(temp_array, 0);
		  m_temp_list.CopyTo(temp_array, m_array.Count);
		  m_array = System.Array.AsReadOnly(temp_array);
		  m_temp_list.Clear();
		}
	  }

	  private Hashtable					m_table = new Hashtable();
	  private List<TValue>				m_temp_list = new List<TValue>();
	  private ReadOnlyCollection<TValue> m_array = new ReadOnlyCollection<TValue>(new TValue[0]);

	} // end of class Collection<T>

  public virtual void		Build(TextAsset _asset_object){}
  public virtual void		Clear(){}

} // end of class GDSBase
