/// <summary>
/// State of one craft queue slot; saved as a number.
/// </summary>
public enum ItemInQueueType
{
    Available = 0,
    Busy = 1,
    InProgress = 2,
    Unavailable = 3
}
