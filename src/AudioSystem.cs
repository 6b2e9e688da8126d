/*
 * Plays one-shot clips through the attached AudioSource and gives each call a random volume and
 * pitch. Init must run before any PlaySound call, because it is what fetches the source.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSystem : MonoBehaviour
{
   private AudioSource audioSource;

   public void Init()
   {
      audioSource = GetComponent<AudioSource>();
   }

   public void PlaySound(AudioClip clip)
   {
      // With the default ranges, volume falls between 0.6 and 0.8 and pitch between 0.9 and 1.1.
      PlaySound(clip, new Vector2(0.6f, 0.8f), new Vector2(0.9f, 1.1f));
   }

   public void PlaySound(AudioClip clip, Vector2 volumeRange, Vector2 pitchRange)
   {
      this.audioSource.volume = UnityEngine.Random.Range(volumeRange.x, volumeRange.y);
      this.audioSource.pitch = UnityEngine.Random.Range(pitchRange.x, pitchRange.y);
      this.audioSource.PlayOneShot(clip);
   }
}
