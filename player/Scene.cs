// The host's part: builds what the Unity scene and prefabs held, with the inspector's values, and drives it the way
// a person does, by pressing at an object's point on the screen. All art is a blank placeholder.
using UnityEngine;

public static class Scene
{
	public static Game game;

	/// <summary>
	/// Builds a fresh scene on a screen of the given size.
	/// </summary>
	public static Game Build (bool autoTest = false, int width = 640, int height = 960)
	{
		Engine.Reset ();
		Screen.SetResolution (width, height, false);
		GameObject cam = Make ("Main Camera", null, 0, 0);
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3 (0, 0, -10);
		cam.AddComponent<Camera> ().orthographicSize = 4.8f;

		Sound sound = Make ("Sound", null, 0, 0).AddComponent<Sound> ();
		sound.sounds = new AudioClip[14];
		for (int i = 0; i < 14; ++i) {
			// Clip 13 is the music.
			sound.sounds [i] = AudioClip.Create ("sound" + i, i == 13 ? 44100 * 60 : 22050, 1, 44100, false);
		}
		sound.auSources = new AudioSource[3];
		for (int i = 0; i < 3; ++i) {
			sound.auSources [i] = sound.gameObject.AddComponent<AudioSource> ();
		}

		GameObject menu = Panel ("menu", null);
		Button ("start", menu, 0, 0.5f, "menu", 2, 1);
		Gui gui = Make ("Gui", null, 0, 0).AddComponent<Gui> ();
		gui.mainMenu = menu;
		Make ("InputManager", null, 0, 0).AddComponent<InputManager> ();

		game = Make ("Game", null, 0, 0).AddComponent<Game> ();
		game.autoTest = autoTest;
		game.tile_par = Make ("tile_par", null, -3.15f, -4.6f);
		game.passNo_label = Label ("score", null, -1.5f, 4.5f);
		game.best_label = Label ("best", null, 1, 4.5f);
		game.leftNo_lab = Label ("left", null, 0, 4.5f);
		game.endBc = Panel ("endBc", null);
		Label ("score", game.endBc, 0, 3);
		Label ("text", game.endBc, 0, 1.5f).gameObject.SetActive (false);
		Button ("restart", game.endBc, 0, -0.6f, "end", 2, 0.8f);
		Button ("share", game.endBc, -1.5f, -1.8f, "end", 1.4f, 0.8f);
		Button ("buy", game.endBc, 1.5f, -1.8f, "end", 1.4f, 0.8f);
		game.themeSigns = new GameObject[] { Themes (game.endBc, -3.2f, "end"), Themes (menu, -2, "menu") };
		game.prop = new GameObject[3];
		for (int i = 0; i < 3; ++i) {
			// Above the top, until showProp slides it down.
			game.prop [i] = Button ("prop_" + i, null, 2 * i - 2, 6.3f, "playing", 0.8f, 0.8f);
			Make ("0", game.prop [i], 0, 0).SetActive (false);
			game.prop [i].SetActive (false);
		}
		game.sound_sign = Button ("sound", null, 2.9f, 4.5f, "Default", 0.5f, 0.5f);
		game.theme_color = new Texture2D (6, 1);
		Color[] colors = { new Color (0.2f, 0.2f, 0.25f), new Color (0.1f, 0.45f, 0.7f), new Color (0.15f, 0.55f, 0.3f), new Color (0.7f, 0.3f, 0.2f), new Color (0.5f, 0.25f, 0.6f), new Color (0.85f, 0.65f, 0.15f) };
		for (int i = 0; i < 6; ++i) {
			game.theme_color.SetPixel (i, 0, colors [i]);
		}
		game.onSign = Make ("onSign", null, 0, 0);
		Make ("cover", game.onSign, 0, -4.7f).AddComponent<MeshRenderer> ();
		game.flash_obj = Make ("flash", null, 0, 0);
		game.flash_obj.AddComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 0);
		game.time_bar = Make ("time_bar", null, 0, -4.7f);
		game.bc_up = Make ("bc_up", null, 0, 0);

		// Prefabs sit under an inactive root, so only their copies take part.
		GameObject prefabs = Make ("prefabs", null, 0, 0);
		prefabs.SetActive (false);
		game.tiles = new GameObject[2];
		for (int t = 0; t < 2; ++t) {
			GameObject tile = Make ("tile" + t, prefabs, 0, 0, "playing");
			tile.AddComponent<Tile> ().type = t;
			tile.AddComponent<SpriteRenderer> ().sprite = Sprite.Create (new Texture2D (1, 1), new Rect (0, 0, 1, 1), new Vector2 (0.5f, 0.5f));
			tile.AddComponent<BoxCollider> ().size = new Vector3 (Game.tile_w, Game.tile_w, 1);
			Make ("0", tile, 0, 0).AddComponent<SpriteRenderer> ().gameObject.SetActive (false);
			game.tiles [t] = tile;
		}
		foreach (string lang in new[] { "_e", "_c" }) {
			for (int i = 0; i < 4; ++i) {
				GameObject help = Make ("help" + i + lang, prefabs, 0, 0);
				help.AddComponent<MeshRenderer> ();
				help.AddComponent<TextMesh> ().text = "[help " + i + "]";
				for (int k = 0; i == 0 && k < 3; ++k) {
					Label (k.ToString (), help, 0, -k).text = "[help 0 panel " + k + "]";
					help.transform.GetChild (k).gameObject.SetActive (false);
				}
				Resources.Add ("help/" + help.name, help);
			}
		}
		return game;
	}

	static GameObject Make (string name, GameObject parent, float x, float y, string layer = "Default")
	{
		GameObject obj = new GameObject (name);
		obj.transform.parent = parent == null ? null : parent.transform;
		obj.transform.localPosition = new Vector2 (x, y);
		obj.layer = LayerMask.NameToLayer (layer);
		return obj;
	}

	static GameObject Button (string name, GameObject parent, float x, float y, string layer, float w, float h)
	{
		GameObject obj = Make (name, parent, x, y, layer);
		obj.AddComponent<MeshRenderer> ();
		obj.AddComponent<BoxCollider> ().size = new Vector3 (w, h, 1);
		return obj;
	}

	static TextMesh Label (string name, GameObject parent, float x, float y)
	{
		GameObject obj = Make (name, parent, x, y);
		obj.AddComponent<MeshRenderer> ();
		return obj.AddComponent<TextMesh> ();
	}

	/// <summary>
	/// A panel that starts hidden and transparent, for Gui to fade in.
	/// </summary>
	static GameObject Panel (string name, GameObject parent)
	{
		GameObject obj = Make (name, parent, 0, 0);
		obj.AddComponent<MeshRenderer> ().material.color = new Color (1, 1, 1, 0);
		obj.SetActive (false);
		return obj;
	}

	/// <summary>
	/// A row of six theme colour signs "0".."5" and the "colorLight" that marks the chosen one.
	/// </summary>
	static GameObject Themes (GameObject parent, float y, string layer)
	{
		GameObject signs = Make ("themes", parent, 0, y);
		Make ("colorLight", signs, 0, 0).AddComponent<MeshRenderer> ();
		for (int i = 0; i < 6; ++i) {
			Button (i.ToString (), signs, i - 2.5f, 0, layer, 0.8f, 0.8f);
		}
		return signs;
	}

	/// <summary>
	/// Runs game time until input unlocks and nothing is pending, for 30 seconds at most.
	/// </summary>
	public static void Settle ()
	{
		float end = Time.time + 30;
		do {
			Engine.Step ();
		} while ((Time.time < InputManager.unlockTime || Engine.busy) && Time.time < end);
	}

	/// <summary>
	/// Presses at the object's point on the screen, then settles.
	/// </summary>
	public static void Tap (GameObject obj)
	{
		Engine.Press (Camera.main.WorldToScreenPoint (obj.transform.position));
		Settle ();
	}

	/// <summary>
	/// The live tile in that grid cell, or null.
	/// </summary>
	public static GameObject TileAt (int col, int row)
	{
		foreach (Transform t in game.tile_par.transform) {
			Tile tile = t.GetComponent<Tile> ();
			tile.setPtId ();
			if (tile.type != -1 && t.gameObject.activeSelf && tile.ptId.x == col && tile.ptId.y == row) {
				return t.gameObject;
			}
		}
		return null;
	}
}
