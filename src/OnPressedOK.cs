/// <summary>
/// Parameterless callback type invoked for an OK press; returns nothing.
/// </summary>
public delegate void OnPressedOK();
