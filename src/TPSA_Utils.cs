using UnityEngine;

public static class TPSA_Utils
{
    /// <summary>
    /// Plays the clip from a new object at position, parented where a parent is given, and removes
    /// the object once the clip has played. distance is how far the sound carries.
    /// </summary>
    public static void PlaySoundAtPosition(AudioClip clip, Vector3 position, float volume, Transform parent, float distance)
    {
        if (clip == null)
        {
            return;
        }
        GameObject go = new GameObject("Sound " + clip.name);
        go.transform.position = position;
        SetParentToObject(go, parent);
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.maxDistance = distance;
        source.Play();
        Object.Destroy(go, clip.length);
    }

    public static void SetParentToObject(GameObject go, Transform parent)
    {
        go.transform.SetParent(parent);
    }
}
