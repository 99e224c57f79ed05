using UnityEngine;

/// <summary>
/// Plays the scene's music from this object's AudioSource, unless the player turned music off
/// (PlayerPrefs "NoMusic" = 1).
/// </summary>
public class MusicStatus : MonoBehaviour
{
    public void PlayMusic()
    {
        if (PlayerPrefs.GetInt("NoMusic") == 1)
        {
            return;
        }
        if (gameObject.audio != null && !gameObject.audio.isPlaying)
        {
            gameObject.audio.Play();
        }
    }
}
