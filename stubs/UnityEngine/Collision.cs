// Stand-in for Unity's Collision: the other collider of a contact.
namespace UnityEngine
{
    public class Collision
    {
        public Collider collider;
    }
}
