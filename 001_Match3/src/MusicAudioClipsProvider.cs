using UnityEngine;
using Weldavo.Core.Singleton;

// музыкальные темы игры (ScriptableObject в Resources)
public class MusicAudioClipsProvider : SOSingleton<MusicAudioClipsProvider>
{
	public AudioClip GameTheme;
	public AudioClip MainTheme;
	public AudioClip DialoguesTheme;
	public AudioClip InitialComics1;
	public AudioClip InitialComics2;
	public AudioClip InitialComics3;
}
