/// <summary>
/// The gesture kinds TouchInput can send; it reports only swipes.
/// </summary>
public enum GestureType
{
    Swipe
}
