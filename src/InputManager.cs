using UnityEngine;

/// <summary>
/// InputManager. Ray-casts each tap into the scene and hands the object hit on to Game or Gui.
/// </summary>
public class InputManager : MonoBehaviour
{
	private static InputManager own;
	public static bool isIpad;
	public static bool isIphone5;
	public static float unlockTime;
	public static int layerMask;
	public static InputManager instance {
		get {
			return own;
		}
	}

	void Awake ()
	{
		own = this;
		// Screen height over width: 4:3 on the iPad, 16:9 on the iPhone 5.
		float aspect = (float)Screen.height / Screen.width;
		isIpad = aspect < 1.4f;
		isIphone5 = aspect > 1.7f;
	}

	/// <summary>
	/// Ignores taps for t seconds from now. Each call replaces the last.
	/// </summary>
	public static void lockScreen (float t)
	{
		unlockTime = Time.time + t;
	}

	/// <summary>
	/// Lets taps reach only the named layer and Default.
	/// </summary>
	public static void setLayerMask (string name)
	{
		layerMask = LayerMask.GetMask (name, "Default");
	}

	public void hideMyAd (string name)
	{
		print ("hide ad:" + name);
	}

	void Update ()
	{
		if (!Input.GetMouseButtonDown (0) || Time.time < unlockTime) {
			return;
		}
		RaycastHit hit;
		if (!Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit, 100, layerMask)) {
			return;
		}
		GameObject obj = hit.collider.gameObject;
		Game game = Game.instance;
		Transform par = obj.transform.parent;
		if (obj.GetComponent<Tile> () != null) {
			game.tapTile (obj);
		} else if (obj.name == "prop_0" || obj.name == "prop_2") {
			game.hideProp (obj.name == "prop_0" ? 0 : 2);
		} else if (obj.name == "prop_1") {
			game.tapProp1 ();
		} else if (par != null && (par.gameObject == game.themeSigns [0] || par.gameObject == game.themeSigns [1])) {
			game.setTheme (int.Parse (obj.name), true);
		} else if (obj == game.sound_sign) {
			if (Sound.isSounded) {
				game.pauseSoundBc ();
			} else {
				game.playSoundBc (true);
			}
		} else if (obj.name == "start") {
			Gui.instance.hideMainMenu ();
		} else if (obj.name == "restart") {
			Gui.instance.hideEndInfo (1);
		} else if (obj.name == "share") {
			game.isShare = true;
			ShareSheet.Share ("score " + game.passNo);
		} else if (obj.name == "buy") {
			game.isBuy = true;
			lockScreen (100);
			Store.Buy ("continue");
		}
	}
}
