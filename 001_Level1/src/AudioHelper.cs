/*
 * Plays sound clips loaded from Resources by path through AudioManager. It can also show a caption
 * for half the clip's length and run a callback when the clip ends. Pending callbacks are kept in
 * a dictionary keyed by path, and ExcuteCallBack runs and removes an entry when AudioManager
 * reports the end of the clip, when the clip is missing, or when EVENT_SKIP_TEXT arrives. A single
 * instance is kept: Instance creates one on demand, and Awake destroys any later duplicate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
public class AudioHelper : MonoBehaviour
{
	private static AudioHelper m_instance;

	/// <summary>
	/// When no instance exists, a new GameObject gets the component; Unity runs Awake inside
	/// AddComponent, so m_instance is set before the getter returns it.
	/// </summary>
	public static AudioHelper Instance {
		get {
			if (m_instance == null) {
				GameObject go = new GameObject ();
				go.name = "AudioHelper";
				return go.AddComponent<AudioHelper> ();
			} else {
				return m_instance;
			}
		}
	}





	public BottomText bottomText;

	Dictionary<string,System.Action> _soundEffectCallBack = new Dictionary<string, System.Action> ();
	private void Awake ()
	{
		if (m_instance != null) {
			Destroy (gameObject);
		} else {
			gameObject.name = "[AudioHelper]";
			m_instance = this;
		}
	}

	public float PlaySoundEffect (string resourcePath,float volume=1,float delay = 0)
	{
		AudioClip clip = Resources.Load<AudioClip> (resourcePath);
		if (clip) {
			// The clip is renamed to its path, which is the same string Skip later passes to
			// StopSoundEffect.
			clip.name = resourcePath;
			AudioManager.Instance.PlaySoundEffect (clip, volume, delay);
			return clip.length;
		} else {
			Debug.LogWarning ("Sound not found: " + resourcePath);
			return 0;
		}
	}

	public float PlaySoundEffectWithText (string resourcePath, string text,bool dirRight = true,System.Action callBack = null)
	{
		// One pending callback per path; starting the same path again before it finishes replaces
		// the pending callback with the new one.
		_soundEffectCallBack [resourcePath] = callBack;
		AudioClip clip = Resources.Load<AudioClip> (resourcePath);


		if (clip) {
			clip.name = resourcePath;

			AudioManager.Instance.PlaySoundEffectWithCallBack (clip,1,0.3f,()=> {
				ExcuteCallBack(resourcePath);
			});
			// With bottomText assigned, an empty text shows nothing; without it, the timeline
			// event is sent even for empty text.
			if (bottomText != null) {	if(text != ""){bottomText.ShowText (text, clip.length / 2, dirRight);}}
			else
				Messenger.DispatchEvent<string,float> ("EVENT_SHOW_TIMELINE_TEXT", text, clip.length / 2);
			
			return clip.length;
		} else {
			Debug.LogWarning ("Sound not found: " + resourcePath);
			ExcuteCallBack(resourcePath);
			return 0;
		}
	}

	void ExcuteCallBack(string key)
	{
		System.Action callback = null;
		// A key that was stored with a null callback still counts as found, so its entry is
		// removed.
		bool success = _soundEffectCallBack.TryGetValue (key, out callback);
		if (callback != null) {
			callback ();
		}
		if (success) {
			_soundEffectCallBack.Remove (key);
		}
	}

	void OnEnable ()
	{
		Messenger.AddListener ("EVENT_SKIP_TEXT", Skip);
	}

	void OnDisable ()
	{
		Messenger.RemoveListener ("EVENT_SKIP_TEXT", Skip);
	}

	public void Skip(){
		if (_soundEffectCallBack.Count == 0) {
			return;
		}
		// Each skip handles one entry: the callback of the first key runs, then the sound under
		// that key is stopped.
		string key = _soundEffectCallBack.Keys.First ();
		ExcuteCallBack (key);
		AudioManager.Instance.StopSoundEffect (key);
	}
}
