// Replacement for NGUI: a text widget.

/// <summary>
/// A text widget.
/// </summary>
public class UILabel : UIWidget
{
	public string text = "";
}
