// The player: builds the scene, runs the game and takes typed commands, one a line, printing the screen as text.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
	const string help = "commands: tap COL ROW | tap NAME | theme N | wait SECONDS | quit";

	static void Main (string[] args)
	{
		// Set before anything reads PlayerPrefs, because assigning the path drops any values
		// already loaded.
		PlayerPrefs.path = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), ".bar-tiles-prefs");
		// Passing "--auto" anywhere among the arguments turns on game.autoTest.
		Game game = Scene.Build (args.Contains ("--auto"));
		// Runs the first frames, which call Awake and Start, so the first printed screen shows the
		// scene after it has settled.
		Scene.Settle ();
		Console.WriteLine (help);
		Print (game);
		// The loop ends when input ends, because ReadLine gives null there; the program then
		// returns just as it does on quit.
		for (string line; (line = Console.ReadLine ()) != null;) {
			string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) {
				continue;
			}
			Console.WriteLine ("> " + line.Trim ());
			if (w [0] == "quit") {
				return;
			} else if (w [0] == "tap" && w.Length == 3 && int.TryParse (w [1], out int col) && int.TryParse (w [2], out int row)) {
				Tap (Scene.TileAt (col, row), "no tile at " + col + " " + row);
			} else if (w [0] == "tap" && w.Length == 2) {
				GameObject obj = GameObject.Find (w [1]);
				// Only an active object that has a collider counts. The tap still goes through
				// InputManager's raycast at its screen point, so the lock and layer mask decide
				// what is hit.
				Tap (obj != null && obj.GetComponent<Collider> () != null ? obj : null, "no " + w [1] + " to tap now");
			} else if (w [0] == "theme" && w.Length == 2) {
				// Picks the first theme row whose panel is showing, and N names a sign in it, "0"
				// to "5".
				GameObject signs = game.themeSigns.FirstOrDefault (s => s.activeInHierarchy);
				Transform sign = signs == null ? null : signs.transform.FindChild (w [1]);
				Tap (sign == null ? null : sign.gameObject, "no theme sign " + w [1] + " on screen");
			} else if (w [0] == "wait" && w.Length == 2 && float.TryParse (w [1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) {
				// Run takes seconds / 0.02 rounded: "wait 1" gives 50 steps, while "wait 0.01"
				// rounds 0.5 to 0 steps; Settle then adds at least one step.
				Engine.Run (s);
				Scene.Settle ();
			} else {
				Console.WriteLine ("unknown command; " + help);
				// Skips the screen print after an unknown command.
				continue;
			}
			Print (game);
		}
	}

	static void Tap (GameObject obj, string missing)
	{
		if (obj == null) {
			Console.WriteLine (missing);
		} else {
			Scene.Tap (obj);
		}
	}

	static void Print (Game game)
	{
		Color bg = Camera.main.backgroundColor;
		// Each colour channel is truncated to a byte, so 1 prints as FF and 0.5 as 7F.
		Console.WriteLine ("--- {0:0.00} s, {1}, background #{2:X2}{3:X2}{4:X2}, sound {5}, music {6}", Time.time, Game.state, (int)(bg.r * 255), (int)(bg.g * 255), (int)(bg.b * 255),
			Sound.isSounded ? "on" : "off", Sound.instance.auSources [2].isPlaying ? "playing" : "stopped");
		// Lists only text meshes on active objects that have some opacity and non-empty text.
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh> ().Where (t => t.GetComponent<Renderer> ().material.color.a > 0 && !string.IsNullOrEmpty (t.text))) {
			Transform parent = t.transform.parent;
			string name = (parent == null ? "" : parent.gameObject.name + "/") + t.gameObject.name;
			Console.WriteLine ("  " + name + ": " + t.text.Replace ("\n", "\n    "));
		}
		bool locked = Time.time < InputManager.unlockTime;
		// Lists enabled colliders in layers the mask lets through, leaving out tiles because the
		// grid shows them. Theme signs get a "theme" prefix so the line reads like the command.
		var buttons = UnityEngine.Object.FindObjectsOfType<Collider> ().Where (c => c.enabled && (InputManager.layerMask & 1 << c.gameObject.layer) != 0 && c.GetComponent<Tile> () == null)
			.Select (c => game.themeSigns.Contains (c.transform.parent?.gameObject) ? "theme " + c.gameObject.name : c.gameObject.name);
		Console.WriteLine ("  buttons: " + (locked ? "(input locked)" : string.Join (", ", buttons)));
		// Props 0 and 2 are armed while named "1"; prop 1 acts at once.
		var props = Enumerable.Range (0, 3).Select (i => game.prop [i].activeSelf ? "prop_" + i : i != 1 && game.prop [i].name == "1" ? "prop_" + i + " (armed)" : null);
		Console.WriteLine ("  props: " + string.Join (", ", props.Where (p => p != null)));
		// The grid is indexed [row, col]. The default char 0 marks an empty cell and prints as
		// '.'.
		char[,] grid = new char[11, 7];
		foreach (Transform t in game.tile_par.transform) {
			Tile tile = t.GetComponent<Tile> ();
			tile.setPtId ();
			// Tiles of type -1 and cells outside 7 columns by 11 rows are left out; type 0 prints
			// as '-' and any other type as '|'.
			if (tile.type != -1 && t.gameObject.activeSelf && tile.ptId.x >= 0 && tile.ptId.x < 7 && tile.ptId.y >= 0 && tile.ptId.y < 11) {
				grid [(int)tile.ptId.y, (int)tile.ptId.x] = tile.type == 0 ? '-' : '|';
			}
		}
		// Row 10 is shown only on the tall screen; otherwise a tile there is stored but not
		// printed.
		for (int row = InputManager.isIphone5 ? 10 : 9; row >= 0; --row) {
			Console.Write ("  " + row.ToString ().PadLeft (2) + " ");
			for (int col = 0; col < 7; ++col) {
				Console.Write (" " + (grid [row, col] == 0 ? '.' : grid [row, col]));
			}
			Console.WriteLine ();
		}
		Console.WriteLine ("      0 1 2 3 4 5 6");
	}
}
