/// <summary>
/// What a weapon fires. None is a melee weapon; Bullet is what firearms use.
/// </summary>
public class TPSA_BulletType
{
    public enum Type
    {
        None,
        Bullet,
        Grenade,
        RocketLauncher
    }
}
