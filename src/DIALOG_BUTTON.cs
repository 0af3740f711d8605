/// <summary>
/// Button identities passed to OnPressedYesNo; NONE is the zero value.
/// </summary>
public enum DIALOG_BUTTON
{
	NONE,
	OK,
	YES,
	NO,
}
