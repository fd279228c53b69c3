// Tests through the scene that player/Scene.cs builds, driven by the stand-in's frame loop; taps go in as presses
// at the object's point on the screen, as in the player. The tests of one class run one at a time.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game end to end through its own scene. Each test resets the static state the game
/// keeps, then builds the scene with Launch or Play. It lays a known board with Lay and taps
/// objects by name or tiles by column and row. Lay's picture runs top line first, so its last
/// string is row 0, and a tile's centre sits at (column + 0.5, row + 0.5) tile widths inside
/// tile_par. Scores follow the pattern the asserts show: a group of N tiles scores 1 + 2 + … + N.
/// Output captures console text so ad calls can be checked.
/// </summary>
public class GameTests
{
	Game game;

	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before every test: PlayerPrefs gets a
	/// new temp file, and the static game state, sound flag and input lock are put back so no test
	/// sees another's leftovers.
	/// </summary>
	public GameTests ()
	{
		PlayerPrefs.path = Path.GetTempFileName ();
		Game.state = Game.States.mainMenu;
		Sound.isSounded = true;
		InputManager.unlockTime = 0;
	}

	void Launch (int height = 960, bool auto = false, string culture = "en-US")
	{
		// The culture is set before Build because the quotes follow it, as the Chinese quote test
		// shows.
		CultureInfo.CurrentUICulture = new CultureInfo (culture);
		game = Scene.Build (auto, 640, height);
		Scene.Settle ();
	}

	/// <summary>Starts a game with every help already seen, so the tiles come at once.</summary>
	void Play (int height = 960)
	{
		foreach (string key in new[] { "showHelp", "help1", "help2", "help3" }) {
			PlayerPrefs.SetInt (key, 1);
		}
		Launch (height);
		Tap ("start");
	}

	static void Tap (string name) => Scene.Tap (GameObject.Find (name));
	static void Tap (int col, int row) => Scene.Tap (Scene.TileAt (col, row));
	static Tile[] Tiles => UnityEngine.Object.FindObjectsOfType<Tile> ();
	string Quote => game.endBc.transform.FindChild ("text").GetComponent<TextMesh> ().text;

	/// <summary>Lays tiles from a picture, rows top down to row 0: '-' lying, '|' standing, '.' empty.</summary>
	void Lay (params string[] rows)
	{
		// The old tiles are destroyed and one frame is stepped before laying, so the old tiles
		// have left tile_par when TileAt and Tiles look for the new ones.
		foreach (Transform t in game.tile_par.transform) {
			UnityEngine.Object.Destroy (t.gameObject);
		}
		Engine.Step ();
		for (int r = 0; r < rows.Length; ++r) {
			for (int c = 0; c < rows [r].Length; ++c) {
				if (rows [r] [c] != '.') {
					// tiles[0] is the lying prefab and tiles[1] the standing one.
					GameObject o = UnityEngine.Object.Instantiate (game.tiles [rows [r] [c] == '-' ? 0 : 1]);
					o.transform.parent = game.tile_par.transform;
					// With Lay(".-", ".|"), the '|' at r = 1, c = 1 lands at (1.5, 0.5) tile
					// widths, which is TileAt(1, 0).
					o.transform.localPosition = new Vector2 ((c + 0.5f) * Game.tile_w, (rows.Length - 1 - r + 0.5f) * Game.tile_w);
				}
			}
		}
	}

	/// <summary>A lying tile alone in column 0 at the given row, and a lone standing tile at (1, 0) to tap.</summary>
	void LayTopAt (int row)
	{
		// For row 9 this makes ten strings: "-" on the top line becomes column 0, row 9, and ".|"
		// on the last line becomes the standing tile at (1, 0).
		string[] rows = Enumerable.Repeat (".", row + 1).ToArray ();
		rows [0] = "-";
		rows [row] = ".|";
		Lay (rows);
	}

	/// <summary>
	/// The lone tap scores 1, so passNo ends at score. On the 960 screen, row 9 is past the warn
	/// row 8, so the new row ends the game.
	/// </summary>
	void EndGame (int score = 1)
	{
		Play ();
		LayTopAt (9);
		game.passNo = score - 1;
		Tap (1, 0);
	}

	/// <summary>What the action prints, where the stand-ins say what they show.</summary>
	static string Output (Action action)
	{
		StringWriter output = new StringWriter ();
		TextWriter stdout = Console.Out;
		// Console output is redirected only while the action runs.
		Console.SetOut (output);
		action ();
		Console.SetOut (stdout);
		return output.ToString ();
	}

	// What a player can do, one test each.

	[Fact]
	public void LaunchReadsBestAndThemeAndShowsTheMenu ()
	{
		PlayerPrefs.SetString ("best", "42");
		PlayerPrefs.SetInt ("theme", 2);
		Launch ();
		Assert.Equal ("42", game.best_label.text);
		Assert.Equal ("5", game.leftNo_lab.text);
		Assert.Equal (game.theme_color.GetPixel (2, 0), Camera.main.backgroundColor);
		Assert.NotNull (GameObject.Find ("start"));
		// The menu's colour light marks the saved theme.
		Transform signs = game.themeSigns [1].transform;
		Assert.Equal (signs.FindChild ("2").localPosition.x, signs.FindChild ("colorLight").localPosition.x);
	}

	[Fact]
	public void FirstGameShowsTheHelpThenDealsAndMusicStarts ()
	{
		Launch ();
		// Press and only five frames, so the help can be seen before the deal; Settle then
		// finishes it.
		Engine.Press (Camera.main.WorldToScreenPoint (GameObject.Find ("start").transform.position));
		Engine.Run (5);
		Assert.NotNull (GameObject.Find ("help0_e(Clone)"));
		Assert.Empty (Tiles);
		Scene.Settle ();
		Assert.Equal (16, Tiles.Length);
		// Source 2 carries the music, as the sound sign test also checks.
		Assert.True (Sound.instance.auSources [2].isPlaying);
	}

	[Fact]
	public void ALoneTileShrinksAwayAndTheTileAboveFalls ()
	{
		Play ();
		Lay (".-", ".|");
		GameObject lone = Scene.TileAt (1, 0), above = Scene.TileAt (1, 1);
		Tap (1, 0);
		Assert.Equal (1, game.passNo);
		Assert.True (lone == null);
		// It fell to row 0, then the new row lifted it to row 1.
		Assert.Same (above, Scene.TileAt (1, 1));
	}

	[Fact]
	public void FallenTilesInALineOfFourPopThenANewRowRises ()
	{
		Play ();
		Lay (".-...", ".|---");
		Tap (1, 0);
		// 1 for the tapped tile, plus 1 + 2 + 3 + 4 = 10 for the line of four that the fallen tile
		// completed.
		Assert.Equal (1 + 10, game.passNo);
		// The three still tiles pop with the fallen one, so only the new four-wide row at row 0 is
		// left.
		Assert.Equal (4, Tiles.Length);
		Assert.All (new[] { 1, 2, 3, 4 }, c => Assert.NotNull (Scene.TileAt (c, 0)));
	}

	[Fact]
	public void GameOverShowsScoreAndQuoteAndSavesAHigherBest ()
	{
		string shown = Output (() => EndGame (300));
		Assert.Equal (Game.States.end, Game.state);
		Assert.True (game.endBc.activeSelf);
		Assert.Equal ("300", game.endBc.transform.FindChild ("score").GetComponent<TextMesh> ().text);
		Assert.StartsWith ("Every tile", Quote);
		Assert.Equal ("300", game.best_label.text);
		Assert.Equal ("300", PlayerPrefs.GetString ("best", "0"));
		// 300 points is enough for the plain video ad, whose name is printed.
		Assert.Contains ("the video ad", shown);
	}

	[Fact]
	public void RestartDealsANewGame ()
	{
		EndGame ();
		Tap ("restart");
		Assert.Equal (Game.States.playing, Game.state);
		Assert.Equal (0, game.passNo);
		Assert.Equal (16, Tiles.Length);
		Assert.False (game.endBc.activeSelf);
	}

	[Fact]
	public void BuyingIsAnsweredUnpaidAndSharingContinuesWithAllProps ()
	{
		EndGame ();
		Tap ("buy");
		Assert.Equal (Game.States.end, Game.state);
		Assert.False (game.isBuy);
		// An unpaid answer is saved under "buy" as -1.
		Assert.Equal ("-1", PlayerPrefs.GetString ("buy", ""));
		Tap ("share");
		Assert.Equal (Game.States.playing, Game.state);
		Assert.Single (Tiles);
		Assert.All (game.prop, p => Assert.True (p.activeSelf));
	}

	[Fact]
	public void PropsTurnATileOverClearTheThreeByThreeAndRemoveFour ()
	{
		Play ();
		for (int i = 0; i < 3; ++i) {
			game.showProp (i);
		}
		Scene.Settle ();
		Lay ("-----", "-----", "-----", "-----", "-----");
		Tap ("prop_0");
		Tap (2, 2);
		// The lying tile at (2, 2) now reads type 1, the standing kind.
		Assert.Equal (1, Scene.TileAt (2, 2).GetComponent<Tile> ().type);
		Assert.Equal (25, Tiles.Length);
		Tap ("prop_2");
		Tap (2, 2);
		Assert.Equal (16, Tiles.Length);
		// Clearing the 3x3 around (2, 2) removes 9 tiles, 25 down to 16, and scores 1 + … + 9 =
		// 45.
		Assert.Equal (45, game.passNo);
		Tap ("prop_1");
		Assert.Equal (12, Tiles.Length);
		// prop_1 removes four tiles for 1 + 2 + 3 + 4 = 10 more.
		Assert.Equal (55, game.passNo);
	}

	[Fact]
	public void AThemeTappedOnTheMenuRecoloursAndIsKeptForTheNextLaunch ()
	{
		Launch ();
		Scene.Tap (game.themeSigns [1].transform.FindChild ("3").gameObject);
		Color three = game.theme_color.GetPixel (3, 0);
		Assert.Equal (three, Camera.main.backgroundColor);
		PlayerPrefs.path = PlayerPrefs.path;
		Launch ();
		Assert.Equal (three, Camera.main.backgroundColor);
	}

	[Fact]
	public void TheSoundSignTurnsSoundOffAndOn ()
	{
		Play ();
		Tap ("sound");
		Assert.False (Sound.isSounded);
		Assert.False (Sound.instance.auSources [2].isPlaying);
		Tap ("sound");
		Assert.True (Sound.isSounded);
		Assert.True (Sound.instance.auSources [2].isPlaying);
	}

	[Fact]
	public void AutoTestPlaysGameAfterGame ()
	{
		Launch (auto: true);
		int ends = 0;
		bool over = false;
		// The 900 frames bound the loop. A game end is counted only on the frame the state turns
		// to end, because the state stays end across frames until the next game starts.
		for (int s = 0; s < 900 && ends < 2; ++s) {
			Engine.Run (1);
			if (Game.state == Game.States.end && !over) {
				++ends;
			}
			over = Game.state == Game.States.end;
		}
		Assert.Equal (2, ends);
	}

	[Fact]
	public void PublicCallsSetModeTimeCountAndClearScreen ()
	{
		Play ();
		game.showProp (0);
		Scene.Settle ();
		game.setMode (1);
		Assert.All (Tiles, t => Assert.True (t.transform.GetChild (0).gameObject.activeSelf));
		Assert.True (game.prop [0].transform.GetChild (0).gameObject.activeSelf);
		game.time_a = 1;
		game.timeCount ();
		Assert.Equal (Game.States.playing, Game.state);
		game.timeCount ();
		// With time_a at 1, the first count leaves play going and the second ends it.
		Assert.Equal (Game.States.end, Game.state);
		game.clearScreen (true);
		Engine.Step ();
		Assert.Equal (0, game.tile_par.transform.childCount);
	}

	// The rules behind those moves.

	[Fact]
	public void ALineScoresOneToNAndTilesAboveTwoRemovedFallTwo ()
	{
		Play ();
		Lay (".-", ".|", ".|", ".|");
		GameObject tapped = Scene.TileAt (1, 0), top = Scene.TileAt (1, 3);
		Tap (1, 0);
		Assert.Equal (1 + 2 + 3, game.passNo);
		// Positions after the new row lifted everything by one.
		Assert.Same (tapped, Scene.TileAt (1, 1));
		Assert.Same (top, Scene.TileAt (1, 2));
	}

	[Fact]
	public void OnlyMovedTilesPopAndOnlyInLinesOfFour ()
	{
		Play ();
		Lay ("...----", ".......", ".-.....", ".|--...");
		Tap (1, 0);
		// The moved line of three and the still line of four stay.
		Assert.Equal (1, game.passNo);
		// The fallen tile makes a line of three with columns 2 and 3, which stays; with the still
		// four on row 3 and the new row of four, 11 tiles are left.
		Assert.Equal (3 + 4 + 4, Tiles.Length);
	}

	[Fact]
	public void PropsShowAfter200And400PointsAndComeBackAfterTheSameGain ()
	{
		Play ();
		// Seven flying in score 28, then the nineteen that fell into lines pop for 190.
		Lay (".------", ".------", ".------", "-------");
		Tap (0, 0);
		Assert.Equal (218, game.passNo);
		// 218 is past 200 but short of 400, so only the first prop shows.
		Assert.Equal (new[] { true, false, false }, game.prop.Select (p => p.activeSelf));
		Tap ("prop_0");
		Tap (1, 0);
		Lay (".------", ".------", ".------", "-------");
		Tap (0, 0);
		Assert.Equal (new[] { true, true, false }, game.prop.Select (p => p.activeSelf));
	}

	[Fact]
	public void RowsWidenAt500And1000And2000Points ()
	{
		Play ();
		foreach (var (score, width) in new[] { (499, 4), (500, 5), (999, 5), (1000, 6), (1999, 6), (2000, 7) }) {
			Lay ("|");
			// The score is set one below each limit, so the tap's 1 point lands on the limit
			// exactly. The tapped tile is gone, so Tiles counts only the new row's width.
			game.passNo = score - 1;
			Tap (0, 0);
			Assert.Equal (width, Tiles.Length);
		}
	}

	[Fact]
	public void TheWarnRowFlashesAndTheEndRowEndsAlsoOnTheTallScreen ()
	{
		foreach (var (height, warnRow) in new[] { (960, 8), (1136, 9) }) {
			// Play runs twice in this test, but the constructor resets the state only once.
			Game.state = Game.States.mainMenu;
			Play (height);
			LayTopAt (warnRow);
			Tap (1, 0);
			Assert.Equal (Game.States.playing, Game.state);
			// At the warn row the game goes on, and sound 7 plays on source 0 as the warning; one
			// row higher the game ends.
			Assert.Same (Sound.instance.sounds [7], Sound.instance.auSources [0].clip);
			LayTopAt (warnRow + 1);
			Tap (1, 0);
			Assert.Equal (Game.States.end, Game.state);
		}
	}

	[Fact]
	public void TheBestIsSavedOnlyWhenHigher ()
	{
		PlayerPrefs.SetString ("best", "10");
		Launch ();
		game.passNo = 10;
		game.saveBest ();
		Assert.Equal ("10", PlayerPrefs.GetString ("best", ""));
		// An equal score is not higher, so neither the saved best nor bestUp changes.
		Assert.False (game.bestUp);
		game.passNo = 11;
		game.saveBest ();
		Assert.Equal ("11", PlayerPrefs.GetString ("best", ""));
	}

	[Fact]
	public void AnAdShowsFrom300PointsAndTheRewardedOneFrom800 ()
	{
		Launch ();
		string[] lines = Output (() => {
			foreach (int score in new[] { 299, 300, 800 }) {
				game.passNo = score;
				game.showVideoAd ();
			}
		}).Split ('\n', StringSplitOptions.RemoveEmptyEntries);
		// 299 is under 300 and prints nothing, so only two lines come out.
		Assert.Equal (2, lines.Length);
		Assert.EndsWith ("the video ad", lines [0].Trim ());
		Assert.EndsWith ("the rewardedVideo ad", lines [1].Trim ());
	}

	[Fact]
	public void QuotesWrapEvery25CharactersInEnglishAndAtCommasInChinese ()
	{
		Launch ();
		game.showEmoji ();
		Assert.Equal ("Every tile that falls make\ns room for one that rises\n.\n\n          --The Stacker--", Quote);
		// "tea" selects the quote, 0 being the first, so it is set back after the showEmoji above.
		PlayerPrefs.SetInt ("tea", 0);
		Launch (culture: "zh-CN");
		game.showEmoji ();
		Assert.Equal ("每一块落下的方块，\n都为新的一行让出了位置。\n\n   --堆叠者--", Quote);
	}

	[Fact]
	public void QuotesWrapBackToTheFirstAfterTheLast ()
	{
		// 3 selects the last quote, and the next call wraps to the first.
		PlayerPrefs.SetInt ("tea", 3);
		Launch ();
		game.showEmoji ();
		Assert.EndsWith ("--The Last Column--", Quote);
		game.showEmoji ();
		Assert.StartsWith ("Every tile", Quote);
	}

	[Fact]
	public void SoundAtLeavesABusySourceAloneUnlessRestarted ()
	{
		Launch ();
		Sound s = Sound.instance;
		s.soundAt (2);
		// With the last argument false, a source already playing is left alone, so clip 2 stays on
		// source 0.
		s.soundAt (5, 0.5f, 0, false);
		Assert.Same (s.sounds [2], s.auSources [0].clip);
		Engine.Run (1);
		// One frame later source 0 takes clip 5.
		s.soundAt (5, 0.5f, 0, false);
		Assert.Same (s.sounds [5], s.auSources [0].clip);
	}
}
