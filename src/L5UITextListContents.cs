/*
 * A component that holds a string ID and an untyped data object.
 */
using UnityEngine;

public class L5UITextListContents : MonoBehaviour
{
	public string		ContentsID		{ 	get; set; }
	public object		ContentsData	{ 	get; set;	}
}
