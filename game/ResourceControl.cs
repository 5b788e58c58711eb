/*
 * Keeps one persistent instance that loads every sprite from the "planet_faces" and
 * "planet_active_ring" resource folders in Awake and returns those arrays through two getters.
 */
using UnityEngine;

[System.Serializable]
public class ResourceControl : MonoBehaviour {
	[System.NonSerialized]
	public static ResourceControl resControl;

	private Sprite[] planetFaces;

	private Sprite[] planetSpriteRings;

	void Awake() {
		if (resControl==null) {
			DontDestroyOnLoad (gameObject);
			resControl = this;
		} else if (resControl!=this) {
			Destroy(gameObject);
		}

		planetFaces = Resources.LoadAll<Sprite>("planet_faces");
		planetSpriteRings = Resources.LoadAll<Sprite> ("planet_active_ring");
	}

	public Sprite[] GetActiveRings() {
		return planetSpriteRings;
	}

	public Sprite[] GetPlanetFaces() {
		return planetFaces;
	}
}
