/// <summary>
/// Callback type that receives which DIALOG_BUTTON was pressed.
/// </summary>
public delegate void OnPressedYesNo(DIALOG_BUTTON button);
