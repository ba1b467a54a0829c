/// <summary>
/// How a shot travels: a ray, a pushed physics object, or a thrown one.
/// </summary>
public class TPSA_FireType
{
    public enum Type
    {
        Raycast,
        Physics,
        Trajectory
    }
}
