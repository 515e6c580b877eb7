/// <summary>
/// Raised when the craft count buttons change the count.
/// </summary>
public delegate void ChangeCountDelegate();
