/// <summary>
/// Global-namespace timer callback that takes a float deltaTime and returns nothing.
/// </summary>
public delegate void OnTimer(float deltaTime);
