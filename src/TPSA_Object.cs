/// <summary>
/// The kinds of things the player can carry. None comes first, so a fresh slot matches no kind.
/// </summary>
public class TPSA_Object
{
    public enum Type
    {
        None,
        Weapon,
        BulletBox,
        Bandage
    }
}
