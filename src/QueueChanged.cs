/// <summary>
/// Raised whenever the craft queue or the ready items change.
/// </summary>
public delegate void QueueChanged();
