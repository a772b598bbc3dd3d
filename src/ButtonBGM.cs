/*
 * Clicking plays the background music when state is true and pauses it otherwise.
 */
using UnityEngine;

public class ButtonBGM : MonoBehaviour
{
    public AudioClip clip;
    public bool state = true;
    void OnClick()
    {
        if (state)
        {
            AM.bgm.audio.Play();
        }
        else
        {
            AM.bgm.Pause();
        }
    }
}
