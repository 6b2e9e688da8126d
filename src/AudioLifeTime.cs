/*
 * Sets the inherited lifeTime to the attached clip's length and starts playback before the base
 * Init runs.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioLifeTime : LifeTime
{
   private AudioSource audioSource;

   protected override void Init()
   {
      audioSource = GetComponent<AudioSource>();
      this.lifeTime = audioSource.clip.length;
      audioSource.Play();
      base.Init();
   }
}
