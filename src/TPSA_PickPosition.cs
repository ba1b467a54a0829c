/// <summary>
/// Where the hand reaches for an object; "Pick" and the name make the Animator bool.
/// </summary>
public class TPSA_PickPosition
{
    public enum Position
    {
        Down,
        Middle,
        Up
    }
}
