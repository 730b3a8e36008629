/// <summary>
/// The kinds of 2D/UI control that UICtrlManager locks; each has one flag slot there.
/// </summary>
public enum ControlType
{
	Menu = 0,	// メニュー（全UIカメラ）.
}
