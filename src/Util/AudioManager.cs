/*
 * Keeps one AudioSource per configured sound, all on the manager's own object, and plays or stops
 * them by name through static methods that reach the table via Instance. Awake builds the
 * name-to-source table once. One source at a time is tracked as the soundtrack, so starting
 * another soundtrack stops the previous one first. Unknown names only log an error.
 */
using Grad.Util.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Grad.Util
{
	public class AudioManager : ManagerBase<AudioManager>
	{
		[Serializable]
		private class Sound
        {
			[field: SerializeField] public string Name { get; private set; }
			[field: SerializeField] public AudioClip Clip { get; private set; }
			[field: SerializeField] public float Volume { get; private set; } = 1f;
			[field: SerializeField] public float Pitch { get; private set; } = 1f;
			[field: SerializeField] public bool Loop { get; private set; } = false;
		}

		[SerializeField] private List<Sound> _sounds;
		public Dictionary<string, AudioSource> SoundSourcesDict { get; private set; }

		public AudioSource SoundtrackAudioSource { get; set; }

		protected override void Awake()
		{
			// When Instance refers to another object, this copy destroys itself and returns before
			// adding any sources, leaving the existing table untouched.
			if (Instance != this)
			{
				Destroy(gameObject);
				return;
			}
			// DontDestroyOnLoad applies only to root objects, so the object is detached first to
			// survive scene loads.
			transform.parent = null;
			DontDestroyOnLoad(gameObject);

			// ToDictionary throws on two sounds with the same Name, so names must be unique.
			SoundSourcesDict = _sounds.
				ToDictionary(sound => sound.Name, sound =>
				{
					var audioSource = gameObject.AddComponent<AudioSource>();
					audioSource.clip = sound.Clip;
					audioSource.volume = sound.Volume;
					audioSource.pitch = sound.Pitch;
					audioSource.loop = sound.Loop;
					return audioSource;
				});
		}

		public static void PlaySoundtrack(string name)
		{
			// The previous soundtrack is stopped even when the new name is missing; it then stays
			// tracked but silent.
			Instance.SoundtrackAudioSource?.Stop();
			if (Instance.SoundSourcesDict.TryGetValue(name, out AudioSource audioSource))
			{
				Instance.SoundtrackAudioSource = audioSource;
				audioSource.Play();
			}
			else
			{
				Debug.LogError("Sound " + name + " not found.");
			}
		}

		public static void PlaySound(string name)
		{
			if (Instance.SoundSourcesDict.TryGetValue(name, out AudioSource audioSource))
			{
				audioSource.Play();
			}
			else
			{
				Debug.LogError("Sound " + name + " not found.");
			}
		}

		public static void StopSound(string name)
		{
			if (Instance.SoundSourcesDict.TryGetValue(name, out AudioSource audioSource))
			{
				audioSource.Stop();
			}
			else
			{
				Debug.LogError("Sound " + name + " not found.");
			}
		}
	}
}
