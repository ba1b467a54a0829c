using UnityEngine;

/// <summary>
/// The scene's impact sounds: random ones, and one a surface tag.
/// </summary>
public class TPSA_Sounds : MonoBehaviour
{
    public static TPSA_Sounds Instance;
    public AudioClip[] FxAudios;
    public string[] HitTags;
    public AudioClip[] HitAudios;

    void Awake()
    {
        Instance = this;
    }

    public AudioClip SelectRandomFxAudio()
    {
        return FxAudios[Random.Range(0, FxAudios.Length)];
    }

    /// <summary>
    /// The sound for a tag, or null for a tag that has none.
    /// </summary>
    public AudioClip SelectHitAudio(string tag)
    {
        int i = System.Array.IndexOf(HitTags, tag);
        return i >= 0 ? HitAudios[i] : null;
    }
}
