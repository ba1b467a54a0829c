/// <summary>
/// The ways over an obstacle. Each name is also the Animator bool that plays it.
/// </summary>
public class TPSA_Jump
{
    public enum Type
    {
        JumpOver,
        StepUp,
        JumpWall
    }
}
