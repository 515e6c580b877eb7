/// <summary>
/// Game languages; the value is the settings dropdown index.
/// </summary>
public enum Languages
{
    English = 0,
    Russian = 1,
    Ukrainian = 2
}
