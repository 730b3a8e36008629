using UnityEngine;

/// <summary>
/// 数字アニメ要求: the number to count and the object told when the count ends.
/// </summary>
public class MenuCommonNumberAnimeParam
{
	public MenuCommonNumber	owner;
	public GameObject		listener;
}
