using UnityEngine;

/// <summary>
/// The scene's hit effects, one a surface tag.
/// </summary>
public class TPSA_HitParticle : MonoBehaviour
{
    public static TPSA_HitParticle Instance;
    public string[] Tags;
    public GameObject[] Particles;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The effect for a tag, or null for a tag that has none.
    /// </summary>
    public GameObject SelectHitParticle(string tag)
    {
        int i = System.Array.IndexOf(Tags, tag);
        return i >= 0 ? Particles[i] : null;
    }
}
