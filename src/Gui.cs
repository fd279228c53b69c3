using UnityEngine;
using DG.Tweening;

/// <summary>
/// Gui. Shows and hides the main menu and the end screen, and fades objects in and out.
/// </summary>
public class Gui : MonoBehaviour
{
	private static Gui gui;
	public GameObject mainMenu;
	public static Gui instance {
		get {
			return gui;
		}
	}

	void Awake ()
	{
		gui = this;
	}

	/// <summary>
	/// Tweens the alpha of the object's material. A fade above 0 activates the object first, and a
	/// fade to 0 deactivates it when it ends.
	/// </summary>
	public void fadeTo (GameObject obj, float alpha, float time, float delay)
	{
		if (alpha > 0) {
			obj.SetActive (true);
		}
		obj.GetComponent<Renderer> ().material.DOFade (alpha, time).SetDelay (delay).OnComplete (() => {
			if (alpha == 0) {
				obj.SetActive (false);
			}
		});
	}

	/// <summary>
	/// Shows the main menu with its theme signs, faded in or at once, and lets taps reach it.
	/// </summary>
	public void showMainMenu (bool fade)
	{
		Game.instance.setTheme (Game.instance.themeId);
		fadeTo (mainMenu, 1, fade ? 0.5f : 0, 0);
		InputManager.setLayerMask ("menu");
	}

	public void hideMainMenu ()
	{
		fadeTo (mainMenu, 0, 0.5f, 0);
		Game.instance.game_start ();
	}

	/// <summary>
	/// Shows the end screen: its theme signs, one quote a game, and an ad.
	/// </summary>
	public void showEndInfo ()
	{
		Game game = Game.instance;
		game.setTheme (game.themeId);
		fadeTo (game.endBc, 1, 0.5f, 0);
		if (!game.isShowEmoji) {
			game.showEmoji ();
		}
		game.showVideoAd ();
		game.autoRunGame (2, 2);
	}

	/// <summary>
	/// Hides the end screen, then type 1 starts a new game and type 2 continues this one.
	/// </summary>
	public void hideEndInfo (int type)
	{
		Game game = Game.instance;
		fadeTo (game.endBc, 0, 0.5f, 0);
		if (type == 1) {
			game.game_start ();
		} else if (type == 2) {
			Game.state = Game.States.playing;
			game.continuse ();
		}
	}
}
