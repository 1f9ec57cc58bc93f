/*
 * Exposes the audio and notification toggles held by the TorvaRa managers and keeps a static UI
 * lock. LockUI turns the lock on with a fresh list of objects that are exempt from it, and
 * UnlockUI turns it off.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingsController : Singleton<SettingsController> {

    private static List<Object> unlockedUI = null;

    public Observable<bool> MusicEnabled {
        get { return TorvaRa.MKAudioManager.MusicEnabled; }
    }

    public Observable<bool> SoundEnabled {
        get { return TorvaRa.MKAudioManager.SoundEffectsEnabled; }
    }

    public Observable<bool> NotificationsEnabled {
        get { return TorvaRa.MKNotificationManager.NotificationOptIn; }
    }

    protected override void Initialize() {
        base.Initialize();
        // The exemption list exists only after this runs, so LockUI and UnlockUI depend on it
        // having run first.
        unlockedUI = new List<Object>();
    }

	private static bool isUILocked = false;
	public static bool IsUILocked(Object other) {
		if (unlockedUI == null) return false;
		// Returns true only while the lock is on and the object is not an exemption. Before
		// Initialize it is always false.
		return isUILocked && unlockedUI.Find(x => x== other) == null;
	}
	public static void LockUI(Object exception) {
		List<Object> exceptions = new List<Object>();
		exceptions.Add(exception);
		LockUI(exceptions);
	}

	public static void LockUI(IEnumerable<Object> exceptions = null) {
		isUILocked = true;
		unlockedUI.Clear();
		if (exceptions != null) {
			unlockedUI.AddRange(exceptions);
		} else {
			Debug.Log("All UI locked!");
		}
		
	}

	
	public static void UnlockUI() {
		isUILocked = false;
		unlockedUI.Clear();
	}

}
