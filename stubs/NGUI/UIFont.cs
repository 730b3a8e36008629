// Replacement for NGUI: a font (the type only).
using UnityEngine;

/// <summary>
/// A font for labels.
/// </summary>
public class UIFont : MonoBehaviour
{
}
