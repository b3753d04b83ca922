/*
 * Plays the game's sounds: one looping music clip at a time on musicSource, and one-shot
 * effects on soundSource.
 */
using UnityEngine;

/// <summary>
/// The Play*Music methods replace musicSource's clip and start it looping, so a new track cuts off
/// the old one. The play*Sound methods use PlayOneShot, which lets effects overlap and leaves
/// soundSource's clip untouched.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioSource musicSource;
    public AudioSource soundSource;

    public AudioClip menu;
    public AudioClip game;
    public AudioClip rules;
    public AudioClip gameOver;
    public AudioClip gem;
    public AudioClip jump;
    public AudioClip shatter;

    public void PlayMenuMusic() { playMusic(menu); }
    public void PlayMusicGame() { playMusic(game); }
    public void PlayRulesMusic() { playMusic(rules); }
    public void PlayGameOverMusic() { playMusic(gameOver); }

    public void playGemSound() { soundSource.PlayOneShot(gem); }
    public void playJumpSound() { soundSource.PlayOneShot(jump); }
    public void playShatterSound() { soundSource.PlayOneShot(shatter); }

    /// <summary>
    /// Play is called even when the clip is already playing, so that clip restarts from its
    /// beginning.
    /// </summary>
    private void playMusic(AudioClip clip)
    {
        musicSource.clip = clip;
        musicSource.loop = true;
        musicSource.Play();
    }
}
