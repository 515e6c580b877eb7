using UnityEngine;

/// <summary>
/// Text of a floating damage or heal number.
/// </summary>
public class TextEmitEventArgs : System.EventArgs
{
    public string message;

    public TextEmitEventArgs(string message)
    {
        this.message = message;
    }
}
