/*
 * Runs a falling-tile puzzle on a grid of two tile kinds under tile_par: kind 0 joins equal
 * neighbours to its left and right, and kind 1 joins those above and below. A tap goes through
 * tapTile, which first lets an armed prop take it. Otherwise it removes the tapped group,
 * tilesDown drops the tiles above each gap, and nextPopTile keeps clearing groups of four or more
 * before newLine pushes a new row in from below. tiles_table, rebuilt by flushTable from the
 * children of tile_par, is the shared grid that every lookup reads, so it must be refreshed before
 * it is searched. Score changes in setPassNo feed prop_score, which brings out the three props,
 * and the run ends once a tile reaches the end row. Steps are chained with delay_do tweens and
 * Invoke by method name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Advertisements;

/// <summary>
/// Game.
/// </summary>
public class Game : MonoBehaviour
{

	/// <summary>
	/// Backing field for instance, set in Start, so instance is null until this component's Start
	/// has run.
	/// </summary>
	private  static Game game;
	public float gravity;
	public float up_speed;
    
	public bool noCreateOBs;
	public bool noEnd;
	public bool noCollision;
	/// <summary>
	/// Current score; change it through setPassNo so the label and prop_score stay in step.
	/// </summary>
	public int passNo;
	public bool autoTest;
	public static Game instance {
		get {
			return game;
		}
	}


	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		game = this;
		DOTween.Init (true, true, LogBehaviour.ErrorsOnly);

		// Wipes every saved key before anything below reads one, including best score, theme and
		// the one-time help flags.
		if (clearRms) {
			PlayerPrefs.DeleteAll ();
		}

		language = Application.systemLanguage;

		// The best score is stored as a string, and saveBest writes it with ToString, so int.Parse
		// reads back what was saved.
		string str_b = PlayerPrefs.GetString ("best", "0");
		best_int = int.Parse (str_b);
		themeId = PlayerPrefs.GetInt ("theme", 0);


	
		// Theme colours are the pixels of row 0 of theme_color, one column per theme id.
		Color col = theme_color.GetPixel (themeId, 0);
		setBgColor (col); 

		setPassNo (0);
		setLeftNo (leftNo);
		best_label.text = str_b;
		Gui.instance.showMainMenu (false);

		setUI ();

        // Does nothing unless autoTest is set; in that case the main menu is hidden after 2
        // seconds.
        autoRunGame(0, 2);
        initAd();
    }
    public int best_int;
    GameObject noBc;
    public GameObject oneNoSign;
    public GameObject bc_up;

    public GameObject time_bar;
    public GameObject endBc;
    public GameObject tile_par;
    public TextMesh passNo_label;

    public bool clearRms=false;
    public GameObject tapSign;
    public GameObject help_sign;
    public GameObject pix_sign;
    public GameObject flash_obj;
    public GameObject[] selectColor_sign;

    public float noSign_w;

    int ad_a;
    public bool bestUp;
    public TextMesh best_label;

    /// <summary>
    /// Read once in Start; lineStr, showEmoji and getHelpName branch on it.
    /// </summary>
    public static SystemLanguage language;

    /// <summary>
    /// Static, so it is shared across instances and read by timeCount, tapTile and setTheme.
    /// </summary>
    public static States state;

    int aaa;

    public GameObject tile_sign;
    public Texture2D theme_color;
    public GameObject[] theme_objs;
    public GameObject[] themeSigns;
    public GameObject mid_bc;
    public GameObject getScore_lab;
    public int themeId;
    int game_mode;

    void setUI()
    {
        // The iPhone 5 flag also gives initTile a fifth row and moves the warn and end rows up by
        // one in getEndTile.
        if (InputManager.isIpad)
        {
            passNo_label.transform.Translate(0.5f, 0, 0);
        }
        if (InputManager.isIphone5)
        {
            tile_par.transform.Translate(0, -0.9f, 0);
            passNo_label.transform.Translate(-0.5f, 0.25f, 0);
            Camera.main.orthographicSize = 5.68f;
            prop_h = 1.7f;
        }
    }

    public void hideTiles(int t)
    {
        // Fades every tile over t seconds and locks input for that time; hideTiles(bool) uses a
        // fixed 0.5 seconds or destroys the tiles.
        Transform ctr = tile_par.transform;
        int max = ctr.childCount;
        for (int i = 0; i < max; i++)
        {
            Gui.instance.fadeTo(ctr.GetChild(i).gameObject, 0, t, 0);
        }
        InputManager.lockScreen(t);
    }

    public void showTiles(float t)
    {
        Transform ctr = tile_par.transform;
        int max = ctr.childCount;
        for (int i = 0; i < max; i++)
        {
            Gui.instance.fadeTo(ctr.GetChild(i).gameObject, 1, t, 0);
        }
        InputManager.lockScreen(t);
    }

    public bool isShared()
    {
        // Any saved value other than "0" counts as shared; FixedUpdate polls this while isShare is
        // set.
        if (PlayerPrefs.GetString("shared", "0") == "0")
        {
            return false;
        }
        return true;
    }

    int soundStart_index = 10;
    int type_no = 7;
    int color_len =30;

	[HideInInspector]
	public bool isBuy;
	public bool isShare;
	int totalLevelNo = 10;
	int leftNo = 5;
	/// <summary>
	/// Number of tiles in each new row; upLevelNo raises it from 4 up to 7 and getStartNo places
	/// the row.
	/// </summary>
	int levelNo = 4;
	/// <summary>
	/// Maps a grid coordinate (ptId) to its tile object. A missing key yields null, which
	/// getConectTiles and tilesDown treat as an empty cell.
	/// </summary>
	Hashtable tiles_table = new Hashtable ();
	ArrayList dots_list;
	ArrayList color_list;
	Hashtable dots_table;
	/// <summary>
	/// Sets the bg color.
	/// </summary>
	/// <param name="col">Col.</param>
	void setBgColor (Color col)
	{
		
		Camera.main.backgroundColor = col;
		// The children of onSign take the background colour as well.
		foreach (Transform tran in onSign.transform) {
			tran.GetComponent<Renderer> ().material.color = col;
		}
	}

	/// <summary>
	/// Points gained since each prop was last hidden; setPassNo compares them with 200, 400 and
	/// 700.
	/// </summary>
	int[] prop_score = new int[3];
	public float time_a;
	float timeBar_disInv;
	int level_a;
	public void autoRunGame (int type, float de_time)
	{
		// Test driver: type 0 hides the menu, type 1 taps a random live tile, and type 2 closes
		// the end screen. initTile and newLine call type 1, so a test run keeps playing on its
		// own.
		if (!autoTest) {
			return;
		}

        switch (type) {
		case 0:
            delay_do(() => {
                Gui.instance.hideMainMenu();
            }, de_time);

            break;
		case 1:
			
            delay_do(() => {
				flushTable ();
				int count = tiles_table.Count; 
				print ("table no=" + count);
				// Hashtable has no index, so the entry is found by counting along the enumeration
				// until a equals rand.
				int a = -1;
				int rand = Random.Range (0, count);
				
				foreach (DictionaryEntry item in tiles_table) {
					a++;
					if (a == rand) {
						GameObject o = item.Value as GameObject;
						tapTile (o);
						print ("autoTap");
						break;
					}
				}

                
                }, de_time);
			break;
		case 2:
            delay_do(() => {
                Gui.instance.hideEndInfo(1);
            }, de_time);
            
			break;

		}
	}
    
	GameObject pre_pix;

	void setLeftNo (int no)
	{
		leftNo_lab.text = no.ToString ();
	}

    public TextMesh leftNo_lab;

    void addToPassNo(int no)
    {
	    setPassNo( passNo + no);
    }
    void setPassNo (int no)
    {
        // The change from the old score is applied to all three prop counters and to
        // addType_score, so a lower score lowers them too. Example: going from 150 to 210 adds 60,
        // prop_score[0] rises from 150 to 210, and prop 0 comes out.
        int addValue = (no - this.passNo);
		for (int i = 0; i < 3; ++i) {
			prop_score [i] += addValue;
		}
        this.addType_score += addValue;

		this.passNo = no;
		passNo_label.text = no.ToString ();

        // Brings the score label back if end faded it out.
        if (passNo_label.gameObject.GetComponent<Renderer>().material.color.a==0) {
            Gui.instance.fadeTo(passNo_label.gameObject, 1, 0.5f, 0);
        }

		// showProp returns at once for a prop already out, so these checks can repeat on every
		// score change.
		if (prop_score [0] >= 200) {
			showProp (0);
		}


		if (prop_score [1] >= 400) {
			showProp (1);
		}

		if (prop_score [2] >= 700) {
			showProp (2);
		}



	}

	int getScore (int no, int ratio = 1)
	{
		// Returns the triangular number of no, times ratio, so each extra tile is worth more: 3
		// tiles give 1+2+3 = 6, 4 give 10, and 0 gives 0.
		int no_sum = 0;

		for (int i = 1; i < no + 1; ++i) {
			no_sum += i;
		}

		return  (no_sum  )* ratio;
	}

	int tile_top;
	int addType_score;
	/// <summary>
	/// Distance a prop slides down when shown and back up when hidden; setUI sets it to 1.7 on
	/// iPhone 5.
	/// </summary>
	float prop_h = 2;

    private int getStartNo()
    {
        // First column of a new row, shifted left as rows widen: levelNo 4 or 5 starts at 1, and
        // levelNo 6 and above start at 0, so 7 tiles span columns 0 to 6.
        int a;
        if (levelNo == 1)
        {
            a = 3;
        }
        else if (levelNo <= 3)
        {
            a = 2;
        }
        else if (levelNo <= 5)
        {
            a = 1;
        }
        else
        {
            a = 0;
        }
        return a;
    }
    void initData()
    {
		// setPassNo(0) runs before initAllProps, so the negative difference it adds to prop_score
		// is then zeroed; addType_score is not reset here.
		setPassNo(0);
		level_a = 0;
        tile_top = 2;
        levelNo = 4;
        
		isShare = false;
        
		initAllProps();
		isShowEmoji = false;
        
		// getEndTile appends to these lists without clearing them, so a new run must start with
		// them empty.
		endTiles.Clear ();
		warnTiles.Clear ();

		bestUp = false;
    }


	public void continuse ()
	{
		// Resumes a finished run: the tiles fade back in and all three props come out, whatever
		// their counters hold.
		showTiles ();
		for (int i = 0; i < 3; ++i) {
			showProp (i);
		}
		InputManager.setLayerMask ("playing");

	}

	/// <summary>
	/// Shows the tiles.
	/// </summary>
	void showTiles ()
	{
		Transform ctr = tile_par.transform;
		int max = ctr.childCount;
		for (int i = 0; i < max; i++) {
			Gui.instance.fadeTo (ctr.GetChild (i).gameObject, 1, 0.5f, 0);
		}
	}

	public void hideTiles (bool delectTiles)
	{
		Transform ctr = tile_par.transform;
		int max = ctr.childCount;
		for (int i = 0; i < max; i++) {
			Transform tr_c = ctr.GetChild (i);
			// When delectTiles is false the tiles only fade out and remain children of tile_par.
			if (!delectTiles) {
				Gui.instance.fadeTo (tr_c.gameObject, 0, 0.5f, 0);
			} else {
				Destroy (tr_c.gameObject);
			}

		}
	}

	/// <summary>
	/// Inits all props.
	/// </summary>
	void initAllProps ()
	{
		for (int i = 0; i < 3; ++i) {
			if (prop [i].activeSelf) {
				// Passing false slides the prop away without arming it.
				hideProp (i, false);
			}
			prop_score [i] = 0;
		}
	}

	/// <summary>
	/// Clears the screen.
	/// </summary>
	/// <param name="delectTiles">If set to <c>true</c> delect tiles.</param>
	public   void clearScreen (bool delectTiles)
	{
		initAllProps ();
		hideTiles (delectTiles);
	}

	public GameObject[] tiles;

	GameObject getTile (int type)
	{
		// The type is stored on the Tile because flushTable, getConectTiles and tilesDown all
		// match tiles by that field.
		GameObject o = Instantiate (tiles [type]);
		o.GetComponent<Tile> ().type = type;
		return o;
	}

	void clearTiles ()
	{
		Transform ctr = tile_par.transform;
		int max = ctr.childCount;
		// Destroy is deferred to the end of the frame, so childCount and GetChild stay valid for
		// the whole loop.
		for (int i = 0; i < max; ++i) {
			Destroy (ctr.GetChild (i).gameObject);
		}
	}

    public static float tile_w = 0.9f;
	/// <summary>
	/// Inits the tile.
	/// </summary>
	void initTile ()
	{
		// Builds the opening grid: 4 rows (5 on iPhone 5) of 4 random tiles in columns 1 to 4.
		// Each tile starts four tile widths below its cell and slides up over 0.5 seconds, and
		// music then starts if the sound sign is on.
		clearTiles ();
        
		float tile_base = Game.tile_w / 2;

		int tile_index = 0;
		int l = 4;
        float de_time = 0.5f;
		if (InputManager.isIphone5) {
			l = 5;
		}
		for (int i = 0; i < l; ++i) {

			for (int j = 1; j < 5; ++j) {
				

				int type = Random.Range (0, tile_top);

				GameObject tile_obj = getTile (type);
				tile_obj.transform.parent = tile_par.transform;
				tile_index++;
				tile_obj.name = tile_index.ToString ();
				// Example: with tile_w 0.9, cell (1, 0) starts at (1.35, -3.15) and ends at (1.35,
				// 0.45) after sliding up 3.6.
				Vector2 pos = new Vector2 (j * Game.tile_w + tile_base, i * Game.tile_w + tile_base-4* Game.tile_w);
			
				tile_obj.transform.localPosition = pos;
                tile_obj.transform.DOMoveY(4 * Game.tile_w, de_time).SetRelative().SetEase(Ease.Linear);
				

			}

		}
        InputManager.lockScreen(de_time);
        
        delay_do(() =>
        {
            playSoundBc();
        }, 0.5f);
        autoRunGame(1, 1);
	}

	public void setAph (GameObject obj, float aph)
	{
		// Alpha 1 activates the object and alpha 0 deactivates it; any other value keeps its
		// active state. The material alpha is set in every case.
		if (aph == 1) {
			obj.SetActive (true);
		} else if (aph == 0) {
			obj.SetActive (false);
		}

		Color color = obj.GetComponent<Renderer> ().material.color;
		obj.GetComponent<Renderer> ().material.color = new Color (color.r, color.g, color.b, aph);
	}

	public   Color getColorAph (GameObject obj, float aph)
	{
		
		Color color = obj.GetComponent<Renderer> ().material.color;
		return new Color (color.r, color.g, color.b, aph);
	}

	public void setTheme (int no, bool save = false)
	{
		// The end-screen swatch set is used when state is end, and the other set otherwise.
		GameObject signs = state == States.end ? themeSigns [0] : themeSigns [1];
		Transform theme_light = signs.transform.FindChild ("colorLight"); 
		themeId = no;
		for (int i = 0; i < 6; ++i) {
			Transform t = signs.transform.FindChild (i.ToString ());
			t.GetComponent<Renderer> ().material.color = theme_color.GetPixel (i, 0);
			t.GetComponent<BoxCollider> ().enabled = true;
			// The selected swatch is full size with its collider off, so it can't be picked again,
			// and colorLight moves behind it; the others shrink to 0.7. Only calls with save true
			// persist the choice.
			if (i != themeId) {
				t.localScale = new Vector2 (0.7f, 0.7f);
			} else {
				theme_light.localPosition = t.localPosition;
				theme_light.GetComponent<Renderer> ().material.color =t.GetComponent<Renderer>().material.color;
				t.localScale = new Vector2 (1, 1);
				t.GetComponent<BoxCollider> ().enabled = false;
			}

		}
       
		Color col = theme_color.GetPixel (no, 0);
		setBgColor (col); 
		if (save) {
			PlayerPrefs.SetInt ("theme", no);
		}
	}

	public GameObject[] prop;

	//道具显示

	public void showProp (int type)
	{
		// The name is the prop's state: showProp sets prop_<type>, which setMode searches for, a
		// tapped hideProp sets 1 (armed), and changeTile or prop2 set 0 once the prop is used.
		if (prop [type].activeSelf) {
			return;
		}
		prop [type].SetActive (true);
		float de_time = 1;


		prop [type].transform.DOMoveY (-prop_h, de_time).SetRelative ();
		prop [type].name = "prop_" + type;

		InputManager.lockScreen(de_time);
	}

	/// <summary>
	/// Hides the prop.
	/// </summary>
	/// <param name="type">Type.</param>
	public void hideProp (int type,bool istap=true)
	{
		
        // The prop is deactivated when the slide ends. With istap true the name becomes 1, which
        // arms it for the next tile tap, and resetting prop_score starts the count toward its next
        // appearance.
        prop[type].transform.DOMoveY(prop_h, 0.5f).SetRelative().SetEase(Ease.Linear).OnComplete(()=> {
            prop[type].SetActive(false);
        });
        
        if (istap)
        {
            prop[type].name = "1";
        }
        
		prop_score [type] =0;
        InputManager.lockScreen(0.5f);
	}

	//ended effect
	public void flashEndLine (GameObject obj,int type=0)
	{
		flushTable ();
		
		// Animates every tile in obj's column. Type 0 blinks with 8 yoyo fades of 0.3 seconds
		// each; other types drop one tile width and bounce back.
		Vector2 cur_id = obj.GetComponent<Tile>().ptId;
		
		
		IDictionaryEnumerator et = tiles_table.GetEnumerator ();
		while (et.MoveNext ()) {
			Vector2 tmp = (Vector2)et.Key;
			if (tmp.x == cur_id.x) {

				GameObject o2 = et.Value as GameObject;
				if (type == 0) {
					o2.GetComponent<Renderer>().material.DOFade(0, 0.3f).SetEase(Ease.Linear).SetLoops(8, LoopType.Yoyo);
				}
				else{
					float delay=0.2f;
					Vector2 oriPt = o2.transform.position;
					o2.transform.DOMoveY(oriPt.y- Game.tile_w,delay);
					o2.transform.DOMoveY(oriPt.y,0.5f).SetDelay(delay+0.1f).SetEase(Ease.OutBounce);
				}

			}
		}
       
        InputManager.lockScreen(1.5f);
	}

	void flushTable ()
	{
   
		    // Live tiles only: tiles marked -1 are left out. Code that marks tiles -1 after a
		    // flush still finds them in the table until the next flush, and tilesDown depends on
		    // that.
		    tiles_table.Clear();
		    Transform tran = tile_par.transform;
		    int count = tran.childCount;
		    for (int i = 0; i < count; ++i)
		    {
			    Transform tr_c = tran.GetChild(i);
			    Tile tile = tr_c.GetComponent<Tile>();
			    if (tile.type != -1)
			    {
				    tile.setPtId();
				    // Hashtable.Add throws if two tiles report the same ptId.
				    tiles_table.Add(tile.ptId, tr_c.gameObject);
			    }
		    }
        
	}

	public ArrayList endTiles=new ArrayList();
	public ArrayList warnTiles=new ArrayList();
    int nextPopNo;
	void getEndTile ()
	{
		flushTable ();
        // Row 8 is the warning row and row 9 the end row, each one higher on iPhone 5.
        int warnNo = 8;
        int endNo = 9;
		if (InputManager.isIphone5) {
            warnNo += 1;
            endNo += 1;
		}
		IDictionaryEnumerator et = tiles_table.GetEnumerator ();
		while (et.MoveNext ()) {
			Vector2 tmp = (Vector2)et.Key;
	
				if (tmp.y == warnNo) {
					warnTiles.Add (et.Value);
				}
                if (tmp.y == endNo)
                {
                    endTiles.Add(et.Value);
				}
			
		}

		// An end tile drops the warnings, so end_an runs instead of warn_an.
		if (endTiles.Count > 0) {
            warnTiles.Clear();
		}
	}

	bool end_an ()
	{

		// Bounces the column of each end tile, calls end by name after 2 seconds and locks input
		// for that time; returning true makes newLine stop.
		if (endTiles.Count > 0) {
			int max = endTiles.Count;
			for (int i = 0; i < max; ++i) {
				flashEndLine (endTiles[i] as GameObject,1);

			}
            
			endTiles.Clear();
			float de_time=2.0f;
			Invoke ("end", de_time);
			InputManager.lockScreen (de_time);
			Sound.instance.soundAt (3, 0.5f, 0,true);
            
			return true;
		}
		return false;
	}

	void warn_an ()
	{
		// Blinks the columns of the warning-row tiles and plays the warning sound; newLine invokes
		// it 0.5 seconds after the row rises.
		if (warnTiles.Count > 0) {
			

			int max = warnTiles.Count;

			for (int i = 0; i < max; ++i) {
                
				flashEndLine (warnTiles[i] as GameObject );
                

			}
            Sound.instance.soundAt(7, 0.5f,0 ,true);
			warnTiles.Clear ();
		}

	}
    
	void newLine ()
	{

        // The end check comes first, so no row is added once a tile reaches the end row.
        getEndTile ();
        if (end_an ()) {
			return;
		}
		float tile_base = Game.tile_w / 2;
        upLevelNo();

        int startNo = getStartNo();
        // The row spans columns from startNo up to startNo plus levelNo. For example, levelNo 4
        // gives startNo 1 and columns 1 to 4.
        int endNo = startNo + levelNo;

        for (int i = startNo; i < endNo; ++i) {
			

            int type = Random.Range(0, tile_top);
            
			GameObject tile_obj = getTile (type);
            tile_obj.tag = "dot";
            tile_obj.transform.parent = tile_par.transform;
			// y = -tile_w + half a tile puts the new row one cell below row 0.
			Vector2 pos = new Vector2 (i * Game.tile_w + tile_base, -Game.tile_w + tile_base);
           
            tile_obj.transform.localPosition = pos;
        }

		// upLine is called on every child, the new row included.
		for (int i = 0; i < tile_par.transform.childCount; ++i) {
            tile_par.transform.GetChild(i).GetComponent<Tile>().upLine();
		}
        
		InputManager.lockScreen (0.5f);
        
		Invoke ("warn_an", 0.5f);
        autoRunGame(1, 1);
	}

	void tilesDown (float de_time)
	{
		// For each removed tile (type -1), adds 1 to down_dis on every tile stacked above it,
		// stopping at the first empty cell. Example: a column with tiles in rows 0 to 3 where row
		// 1 is removed gives rows 2 and 3 down_dis 1 and sets move. The removed tiles must still
		// be in the table, so this relies on a flush made before they were marked.
		IDictionaryEnumerator iter = tiles_table.GetEnumerator ();
		while (iter.MoveNext ()) {
			GameObject o = iter.Value as GameObject;
			Tile t = o.GetComponent<Tile> ();
			if (t.type == -1) {
				Vector2 curPos = t.ptId;
				// At most 14 cells above each gap are walked.
				for (int i = 1; i < 15; ++i) {
					
					Vector2 next_point = new Vector2 (curPos.x, curPos.y + i);
					
					GameObject next_obj = tiles_table [next_point] as GameObject;
					if (next_obj != null) {
					
                        
						next_obj.GetComponent<Tile> ().down_dis++;
						next_obj.GetComponent<Tile> ().move = true;

					} else {
						break;
					}

				}
				
			}
		}

		//滑下去动画
		IDictionaryEnumerator it = tiles_table.GetEnumerator ();
		while (it.MoveNext ()) {
			GameObject o = it.Value as GameObject;
			Tile t = o.GetComponent<Tile> ();
            t.down(de_time);
            
			
		}
	}
    public float scaSmall(GameObject o,float de_time)
    {
        // Removes a lone tile: it shrinks along its kind's axis over 1 second after de_time, then
        // is destroyed. The collider goes off and type becomes -1 at once, so the tile can't be
        // tapped or matched again. Returns the total time, for example 7 when de_time is 6.
        o.GetComponent<BoxCollider>().enabled = false;
		o.GetComponent<SpriteRenderer> ().sortingOrder = 1;
		float s = 1;
		if (o.GetComponent<Tile> ().type == 0) {
			o.transform.DOScaleX (0, s).SetEase (Ease.Linear).SetDelay (de_time).OnComplete (() => {
				Destroy (o);
			});
		} else {
			o.transform.DOScaleY (0,s).SetEase (Ease.Linear).SetDelay (de_time).OnComplete (() => {
				Destroy (o);
			});
		}
        
        o.GetComponent<Tile>().type = -1;
	    return s + de_time;
    }
    public float movto(GameObject o,Vector3 pt,float de_time)
    {
        
        // Slides o to pt over 1 second after de_time, then destroys it; the returned total is what
        // tapTile waits before scoring and the fall.
        o.GetComponent<BoxCollider>().enabled = false;
		o.GetComponent<SpriteRenderer> ().sortingOrder = 1;
        o.GetComponent<Tile>().type = -1;
        float timeScale = 1.0f;
        o.transform.DOMove (pt, timeScale).SetDelay (de_time).SetEase (Ease.Linear).OnComplete (() => {
            Destroy (o);
        });
       
        return timeScale+de_time;
    }
    public void roteUp(GameObject o, float de_time=0)
    {
        // Removal used for cascades and prop 1: the tile rises 12 units over 3 seconds while
        // fading out over 2, then is destroyed.
        o.GetComponent<BoxCollider>().enabled = false;
		o.GetComponent<SpriteRenderer> ().sortingOrder = 1;
        o.GetComponent<Tile>().type = -1;
        o.transform.DOMoveY(12f, 3).SetRelative().SetDelay(de_time).SetEase(Ease.Linear).OnComplete(() => {
            Destroy(o);
        });
        o.GetComponent<Renderer>().material.DOFade(0, 2).SetDelay(de_time);
    }

	public GameObject sound_sign;
    /// <summary>
    /// Wraps a quote for the end screen and puts the author on a right-aligned line below it.
    /// Chinese text breaks after each full-width comma and tracks the longest line. Other languages
    /// break every 25 characters. str must not be empty, since str[0] is read first.
    /// </summary>
    string lineStr(string str, string autor_str)
    {
        int strLen = str.Length;
        print("line strLen=" + strLen);
        int maxLen = 0;
        int cLen = 0;
        int MAXLEN = 25;
        string new_str = str[0].ToString();
        for (int i = 1; i < strLen; ++i)
        {

            new_str += str[i];
            cLen ++;
            if (language == SystemLanguage.Chinese)
            {
                if (str[i] == '，')
                {
                    if (cLen > maxLen)
                    {
                        maxLen = cLen;
                     }
                    cLen= 0;
                    new_str += '\n';

                }
            }else if ( i % MAXLEN == 0)
            {
                new_str += '\n';
            }
            
        }
        new_str += '\n';
        new_str += '\n';

        //add mid space
        int midLen=0;

        if (language == SystemLanguage.Chinese)
        {

            // Right-aligns the author under the longest line: with maxLen 12 and an author string
            // of length 8, 6 spaces are added. A negative midLen adds none.
            midLen = (maxLen - (autor_str.Length - 2));
            for (int i = 0; i < midLen; ++i)
            {
                new_str += " ";
            }
        }
        else
        {
            // Example: a 40-character quote and an author string of length 8 give min(25, 40) - 8
            // = 17 spaces.
            int maxLen2 = Mathf.Min(MAXLEN, strLen);
            midLen = maxLen2 - autor_str.Length;
            for (int i = 0; i < midLen; ++i)
            {
                new_str += " ";
            }
        }
        

        new_str += autor_str;

        return new_str;
    }

	public GameObject onSign;

    public void timeCount()
    {
        // time_a falls by one on each call while playing, and time_bar is scaled in proportion.
        // end runs once time_a reaches 0; state is then end, so later calls return at once.
        if (state != States.playing)
        {
            return;
        }
        float len = (time_a * timeBar_disInv) / 320;
        time_bar.transform.localScale = new Vector3(len, 1, 1);
        if (time_a <= 0)
        {
            end();
        }
        time_a-- ;
    }
    
	string[] emoji;

	TextAsset emoji_asset;
    public bool isShowEmoji;

    public void showEmoji()
    {
        // The asset is read and split only on the first call; later calls reuse emoji.
        if (emoji == null) {

			if (language == SystemLanguage.Chinese) {
				emoji_asset = Resources.Load ("emoji") as TextAsset;
			} else {

				emoji_asset = Resources.Load ("emoji_e") as TextAsset;
			}

			emoji = emoji_asset.text.Split ('\n');

		}
        isShowEmoji = true;
        int quote_no = PlayerPrefs.GetInt("tea",0);
        GameObject text_o = endBc.transform.FindChild("text").gameObject;
        text_o.SetActive(true);
       
        TextMesh tx = text_o.GetComponent<TextMesh>();

        string autor_str = "--" + emoji[quote_no*2 +1] + "--";
        tx.text = lineStr(emoji[quote_no * 2], autor_str);
        quote_no++;
        // The saved index wraps: with 5 pairs, showing pair 4 stores 0 for next time.
        if (quote_no < emoji.Length/2)
        {
            PlayerPrefs.SetInt("tea", quote_no);
        }
        else
        {
            PlayerPrefs.SetInt("tea", 0);
        }
    }

    bool ad_ready;
    string admob_uid = "ADMOB_AD_UNIT_ID";
    void initAd()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
    }

    void HandleShowResult (ShowResult result)
	{
	}

    public void showVideoAd()
    {
       

        // From 800 points the rewardedVideo placement is shown, from 300 to 799 the default ad,
        // and below 300 none; nothing shows unless Advertisement.IsReady returns true.
        if (passNo >= 800)
        {
			//Show advertisement with rewards
			if (Advertisement.IsReady ())
			{
				var options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show ("rewardedVideo", options);
			}
        }
        else
        {
			if (passNo >= 300)
			{
				if (Advertisement.IsReady ())
				{
					Advertisement.Show();
				}
			}
        }
    }
    
    void nextPopTile ()
	{
        // One pass of the cascade: each live tile moved by the last fall is checked, and every
        // group of four or more rises away through roteUp.
        flushTable ();
		
		bool have = false;
		int pop_no = 0;
		float de_time=0;
        IDictionaryEnumerator it = tiles_table.GetEnumerator ();
		while (it.MoveNext ()) {
			GameObject t_c_o = it.Value as GameObject;
			Tile t_c = t_c_o.GetComponent<Tile> ();

			if (t_c.move && t_c.type != -1) {
				// Clearing move means a tile is checked once per fall; popped tiles become type -1
				// and are skipped when the loop reaches them.
				t_c.move = false;
				ArrayList tmp_arr = getConectTiles (t_c_o);
				int con = tmp_arr.Count;
				if (con >= 4) {
					have = true;
					if (showHelp_2(tmp_arr,3)) {
                        // Once the one-time help shows, de_time stays 6 for the remaining groups
                        // in this pass.
                        de_time = 6;
					}
					for (int i = 0; i < con; ++i) {
						roteUp(tmp_arr[i] as GameObject,de_time);
						pop_no++;
					}
				}
			}
		}
        delay_do(() => {
            
			// The pass is scored as one total, so two groups of 4 give getScore(8) = 36, not 10 +
			// 10.
			setPassNo (passNo + getScore (pop_no, 1));
			if (pop_no > 0) {
				Sound.instance.soundAt ( 0, 0.5f,0,true);
            }

            // Another fall and pass follow only while something popped and nextPopNo is at most
            // 10; otherwise the next row comes in.
            if (have && nextPopNo <= 10)
            {
                tilesDown(0);
                Invoke("nextPopTile", 1.2f);
                nextPopNo++;
            }
            else
            {
                if (nextPopNo > 6)
                {
                    PriErr(false,"nextPopNo=" + nextPopNo);
                    
                }
                newLine();
            }
        },de_time);
    }
    public bool prop2(GameObject obj)
    {
        // When prop 2 is armed, pulls every live tile in the 3 by 3 block around the tapped tile,
        // the tapped tile included, into its position. A tile at a grid corner has at most 4 such
        // cells, scoring getScore(4) = 10. The tap is consumed.
        if (prop[2].name=="1")
        {
            prop[2].name = "0";
            int range = 1;
			flushTable ();
			Vector2 oriPt=obj.GetComponent<Tile>().ptId;
			Vector2 min = new Vector2 (oriPt.x - range, oriPt.y - range);
			Vector2 max = new Vector2 (oriPt.x+ range, oriPt.y+ range);
            int num = 0;
			IDictionaryEnumerator iter = tiles_table.GetEnumerator ();
			while (iter.MoveNext ()) {
				Vector2 tmp = (Vector2)iter.Key;
				
					if (tmp.x >= min.x && tmp.x <= max.x && tmp.y >= min.y && tmp.y <= max.y) {
						movto(iter.Value as GameObject ,obj.transform.position, 0);
						num++;
				}
			}
            // Tiles fall after 2 seconds, once the 1-second pull has ended.
            tilesDown(2);
            setPassNo(passNo+getScore(num ));
            InputManager.lockScreen (2);
            Sound.instance.soundAt (12, 0.5f, 0,true);
            return true;
            
        }
        return false;
    }

    void prop1 ()
	{
		// Removes up to 4 distinct random live tiles, one per second, with a sound each. With 4
		// picks the fall starts at 4 seconds, input is locked for 5, and the score is getScore(4)
		// = 10.
		ArrayList sum = new ArrayList (50);
		flushTable ();
		IDictionaryEnumerator et = tiles_table.GetEnumerator ();

		while (et.MoveNext ()) {
			sum.Add (et.Key);
	
		}

		float de_time = 1;

        int limit = Mathf.Min(sum.Count, 4);
		for (int i = 0; i < limit; ++i) {
			Vector2 tmp = (Vector2)sum [Random.Range (0, sum.Count)];
			// Removing the picked key keeps later picks distinct.
			sum.Remove (tmp);
			GameObject tap_obj = tiles_table [tmp] as GameObject;
			roteUp (tap_obj, de_time * i);
			Invoke ("prop1_sound", de_time * i);

		}

		tilesDown (de_time * limit);
		setPassNo (passNo + getScore (limit, 1));
		InputManager.lockScreen (de_time * limit + 1);
	}

	void prop1_sound ()
	{
        
		Sound.instance.soundAt (11, 0.5f,0,true);

	}

	/// <summary>
	/// prop1 waits one second, so the hideProp slide has ended.
	/// </summary>
	public void tapProp1 ()
	{
		hideProp (1);
		Invoke ("prop1", 1);

	}

	public void setMode (int t)
	{
		// Mode 0 hides the first child of every tile, and of prop 0 while it is still named
		// prop_0; any other mode shows them.
		game_mode = t;
		bool isShow = t != 0;
		foreach (Transform item in tile_par.transform) {
			item.GetChild (0).gameObject.SetActive (isShow);	
		}

		GameObject obj_p0 = GameObject.Find ("prop_0"); 
		if (obj_p0 != null) {
			obj_p0.transform.GetChild (0).gameObject.SetActive (isShow);

		}
	}
    bool toOtherTile(GameObject tap_obj)
    {
        // Flips a tile to the other kind by borrowing the sprite of a new tile of that kind, then
        // destroys the helper; it returns true in every case.
        int t;
        if (tap_obj.GetComponent<Tile>().type == 0)
        {
            t = 1;
        }
        else
        {
            t = 0;
        }
        GameObject o = getTile(t);
        tap_obj.GetComponent<SpriteRenderer>().sprite = o.GetComponent<SpriteRenderer>().sprite;
        tap_obj.GetComponent<Tile>().type = t;
        Destroy(o);

        return true;
    }
	bool changeTile (GameObject tap_obj)
	{
		// Same flip as toOtherTile, but only while prop 0 is armed; the prop is disarmed and the
		// tap ends here.
		if (prop[0].name == "1")
        {
			prop [0].name = "0";
		
			int t;
			if (tap_obj.GetComponent<Tile> ().type == 0) {
				t = 1;
			} else {
				t = 0;
			}
			GameObject o = getTile (t);
			tap_obj.GetComponent<SpriteRenderer> ().sprite = o.GetComponent<SpriteRenderer> ().sprite;
			tap_obj.GetComponent<Tile> ().type = t;
			Destroy (o);
			Sound.instance.soundAt (10, 0.5f,0,true);
            return true;
		}
		else
		{
			return false;
		}
	}
	/// <summary>
	/// Taps the tile.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void tapTile (GameObject obj)
	{
		// The first tap after the start help moves the game from mainMenu to playing.
		if (state == States.mainMenu) {
			state = States.playing;
		}
		if (state != States.playing) {
			return;
		}
        
        // Armed props take the tap first, prop 0 before prop 2.
        if (changeTile(obj))
        {
            return;
        }
        if (prop2(obj))
        {
            return;
        }
        

		InputManager.lockScreen(100);
        nextPopNo = 0;
        flushTable ();
        
        Transform tran = tile_par.transform;
		int max = tran.childCount;
		// Clearing move on all tiles means nextPopTile only checks tiles that this tap makes fall.
		for (int i = 0; i < max; ++i) {
			Tile tr_c =tran.GetChild(i).GetComponent<Tile>();
			tr_c.move = false;
		}
        
        ArrayList tmp_arr = getConectTiles(obj);
        int pop_no = 1;

        float timeScale=0;
	    int on = 1;
		float time=0;
		int con = tmp_arr.Count;
        // Index 0 of the group is the tapped tile, which stays while the rest slide into it. A
        // group of 3 removes 2 tiles yet counts pop_no 3 and scores 6. A lone tile shrinks away
        // instead.
        if (con >on) {
			if (showHelp_2(tmp_arr,2)) {
				time = 6;
			}
			for (int i = on; i < tmp_arr.Count; ++i) {
				GameObject o=tmp_arr[i] as GameObject;
                timeScale=movto(o,obj.transform.position,time);
                pop_no++;
            }
            
		}
		else{
			// On the first lone tap the help shows and removal waits 6 seconds.
			time=showHelp_1(obj)?6:0;
            timeScale = scaSmall(obj,time);
        }
		delay_do (() => {
			addToPassNo (getScore (pop_no, 1));
		}, timeScale);

        tilesDown(timeScale);
		
        Invoke("nextPopTile",1.0f+timeScale);
	}

    void nextLevel()
    {
        // Each later row gets one more tile; flash_obj fades to full over 0.3 seconds and back.
        levelNo++;
        flash_obj.GetComponent<SpriteRenderer>().DOFade(1, 0.3f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Advances levelNo by at most one step on each new line, at scores 500, 1000 and 2000. From 7
    /// on it stays the same.
    /// </summary>
    void upLevelNo()
    {
        switch (levelNo)
        {
            case 4:
              if (passNo >= 500)
              {
                nextLevel();
              }
                break;
            case 5:
                if (passNo >= 1000)
                {
                nextLevel();
                }
                break;
            case 6:
                if (passNo >= 2000)
                {
                    nextLevel();
                }
                break;
            default:
                 
                break;
        }
    }	

	bool isFour_con (ArrayList list)
	{
		if (list.Count >= 4) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gets the conect tiles.
	/// </summary>
	/// <returns>The conect tiles.</returns>
	/// <param name="obj">Object.</param>
	public ArrayList getConectTiles (GameObject obj)
	{
		// Breadth-first search that uses list as its own queue: each tile adds unseen neighbours
		// of the same kind, left and right for kind 0 and up and down for kind 1. Three kind-0
		// tiles in a row give a list of 3, whichever of them is tapped. Call flushTable first so
		// the table matches the board.
		ArrayList list = new ArrayList ();
        
		list.Add (obj);
		int type = obj.GetComponent<Tile>().type;
		// visitCount ends equal to the list size, since every entry is visited once.
		int visitCount = 0;
		for (int i = 0; i < list.Count; ++i) {
			visitCount++;
			GameObject tmp = list [i] as GameObject;
			Vector2 pt = tmp.GetComponent<Tile> ().ptId;
			Vector2 pt_top = new Vector2 (pt.x, pt.y + 1);
			Vector2 pt_bottom = new Vector2 (pt.x, pt.y - 1);
			Vector2 pt_left = new Vector2 (pt.x - 1, pt.y);
			Vector2 pt_right = new Vector2 (pt.x + 1, pt.y);

			Vector2 [] p_ar = new Vector2[2];
			if (type == 0) {
				p_ar [0] = pt_left;
				p_ar [1] = pt_right;
			} else {
				p_ar [0] = pt_top;
				p_ar [1] = pt_bottom;
			}

			for (int j = 0; j < 2; ++j) {
				GameObject t_o = tiles_table [p_ar [j]] as GameObject;

				if (t_o != null) {
					Tile t = t_o.GetComponent<Tile> ();
					if (t.type == type && !list.Contains(t_o)) {
						list.Add (t_o);
					}
				}
			}
		}
		// Logs only a group larger than ten tiles and does not stop the walk.
		if (visitCount > 10) {
			PriErr (false, "getConectTiles=" + visitCount);
		}
		return list;
	}

	/// <summary>
	/// Stops the time count.
	/// </summary>
	void stopTimeCount ()
	{
		time_bar.transform.localScale = new Vector3 (0, 1, 1);
	}

	/// <summary>
	/// Adds to list no repeat.
	/// </summary>
	/// <returns><c>true</c>, if to list no repeat was added, <c>false</c> otherwise.</returns>
	/// <param name="list">List.</param>
	/// <param name="obj">Object.</param>
	bool addToList_noRepeat (ArrayList list, GameObject obj)
	{
		if (!list.Contains (obj)) {
			list.Add (obj);
			return true;
		}
		return false;
	}

	//声音
	public void playSoundBc(bool sound=false)
    {
        // The sound sign's alpha holds the on/off state: 0.99 after this call and 0.5 after
        // pauseSoundBc. Without sound true, music starts only when the alpha is 0.8 or more, which
        // is how initTile restores the last choice.
        if (!sound)
        {
			if (sound_sign.GetComponent<Renderer>().material.color.a < 0.8f)
            {
                return;
            }
        }
        Sound.isSounded = true;
        PlayerPrefs.SetInt("bc_sound", 1);
		Gui.instance.fadeTo (sound_sign,0.99f, 0.5f, 0);
        Sound.instance.soundAt(13, 0.5f, 2,true);

        print("play sound");
    }
	//声音
	public void pauseSoundBc()
    {
        // Stops audio source 2, where playSoundBc starts the music, and dims the sign so later
        // calls without sound true do nothing.
        Sound.isSounded = false;
        PlayerPrefs.SetInt("bc_sound", 0);
		Gui.instance.fadeTo (sound_sign, 0.5f, 0.5f, 0);
        Sound.instance.auSources[2].Stop();
        
    }
    

	/// <summary>
	/// game start.
	/// </summary>
	public void game_start ()
	{

		// state stays mainMenu during the first-run help until tapTile moves it to playing;
		// without the help, showStartHelp sets playing itself.
		state = States.mainMenu;
		InputManager.setLayerMask ("playing");
		initData ();
        // The start help builds the grid itself when it closes, so initTile runs here only when no
        // help is shown.
        if (!showStartHelp())
        {
            initTile();
        }
        
		print ("game start");
	}
	

	void showEndBc()
    {
        Gui.instance.showEndInfo();
    }

	/// <summary>
	/// End this instance.
	/// </summary>
	public void end ()
	{
        InputManager.lockScreen(1);
		// Saving first sets bestUp, which the label update below reads.
		saveBest ();
		TextMesh endScore = endBc.transform.FindChild ("score").GetComponent<TextMesh> ();
		endScore.text = passNo.ToString ();
		
		if (bestUp) {
			best_label.text = passNo.ToString ();
		}

		// Tiles fade but are kept, so continuse can fade them back in; the end panel appears after
		// 1 second.
		clearScreen (false);
		Gui.instance.fadeTo (passNo_label.gameObject, 0, 0.5f, 0);
        Invoke("showEndBc", 1);

        state = States.end;
		InputManager.setLayerMask ("end");
	}

	/// <summary>
	/// Saves the best.
	/// </summary>
	public void saveBest ()
	{
		if (passNo > best_int) {
			bestUp = true;
			best_int = passNo;
			PlayerPrefs.SetString ("best", passNo.ToString ());

			print ("report score:" + passNo);
		}
	}

	void selectColor ()
	{
		// Turns off the colliders of the three colours now on the signs before picking new ones.
		for (int i = 0; i < 3; ++i) {
			Color color_a = selectColor_sign [i].GetComponent<Renderer> ().material.color;
			setSameColorObjEnable (color_a, false);
		}
        
		// One colour is taken from each third of dots_list: with 9 colours le is 3, and the picks
		// come from indices 0 to 2, 3 to 5 and 6 to 8.
		int le = dots_list.Count / 3;
		int [] colors = new int[] { 
			Random.Range (0, le),
			Random.Range (le, le + le),
			Random.Range (le + le, dots_list.Count)
		};
        PriErr(dots_list.Count<= color_len);
		for (int i = 0; i < 3; ++i) {

			Color color_b = (Color)dots_list [colors [i]];
		    selectColor_sign [i].GetComponent<Renderer> ().material.color = color_b;
			setSameColorObjEnable (color_b, true);

		}

	}

	void setSameColorObjEnable (Color color, bool b)
	{
		// PriErr logs when the colour has no list, or an empty list when enabling.
		ArrayList objs = dots_table [color] as ArrayList;
		PriErr (objs != null);
		if (b) {
			PriErr (objs.Count > 0);
		}
		foreach (GameObject item in objs) {
			item.GetComponent<SphereCollider> ().enabled = b;
		}
	}

	void setTex (GameObject obj,int r_len)
	{
		// Each object is filed in dots_table under its random colour, and a colour seen for the
		// first time is also added to dots_list, so dots_list holds each used colour once.
		Color col = (Color)color_list [Random.Range (0, color_list.Count)];
		if (!dots_table.ContainsKey (col)) {
			ArrayList list = new ArrayList ();
			list.Add (obj);
			dots_table.Add (col, list);
			dots_list.Add (col);
		} else {
			ArrayList list = dots_table [col] as ArrayList;
			list.Add (obj);
		}


		obj.transform.GetComponent<Renderer> ().material.color = col;
		Texture2D tex =Resources.Load("dot_"+r_len) as Texture2D;
		// The sprite covers the whole dot_<r_len> texture, with its pivot at the centre.
		Sprite sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));

		obj.GetComponent<SpriteRenderer> ().sprite = sprite;
	}

    void noSignMove(char type, Vector2 pt)
    {
    }

    public void setNoSignFalse(bool b)
    {
        foreach (Transform childs in bc_up.transform)
        {
            for (int i = 0; i < childs.childCount; ++i)
            {
                // With b true every grandchild of bc_up is drawn at half alpha; with b false it is
                // opaque white.
                if (!b)
                {
                    childs.GetChild(i).GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
                }
                else
                {
                    childs.GetChild(i).GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
                }
            }
        }
    }
    
    public int getTextNo(GameObject noSign)
    {
        TextMesh textm = noSign.transform.GetChild(0).GetComponent<TextMesh>();
        // int.Parse throws if the label is not a whole number.
        return int.Parse(textm.text);
    }

    public void setTextNo(GameObject noSign, int no)
    {
        TextMesh textm = noSign.transform.GetChild(0).GetComponent<TextMesh>();
        textm.text = no.ToString();
    }

    public void delay_do (DG.Tweening.Core.TweenCallback func, float de_time)
	{
		// A timer built from a tween: a relative move of 0 lasting de_time, with func as its
		// OnComplete. Each call makes its own tween, so several delays can run at once.
		transform.DOMoveX (0, de_time  ).SetRelative ().OnComplete (func);
	}

    //==========help info ====================
    void showHelp0_info(Transform tr)
    {

        // The panel fades in over 1 second, holds for 3, then fades out over 1.
        tr.gameObject.SetActive(true);
        tr.GetComponent<Renderer>().material.DOFade(0, 0);
        tr.GetComponent<Renderer>().material.DOFade(1, 1).OnComplete(() => {

            tr.GetComponent<Renderer>().material.DOFade(0, 1).SetDelay(3);

        });

    }
    string getHelpName(int index)
    {
        string name;
        
        // English gets the _e prefab and every other language the _c one.
        if (language == SystemLanguage.English)
        {
            name = "help" + index + "_e";
        }
        else
        {
            name = "help" + index + "_c";
        }
        return  name;
    }

    bool showStartHelp()
    {
        // Shown once, tracked by the showHelp key. Children named 0, 1 and so on appear 5 seconds
        // apart, and at 13 seconds the panel shrinks away and initTile builds the grid.
        if (PlayerPrefs.GetInt("showHelp", 0) == 0)
        {
            
            PlayerPrefs.SetInt("showHelp", 1);
            GameObject help0 = Instantiate(Resources.Load("help/" + getHelpName(0))) as GameObject;
            help0.transform.localScale = new Vector3(1,0,1 );
            help0.transform.DOScaleY (1, 2).SetEase(Ease.OutElastic);
            for (int i = 0; i < help0.transform.childCount; ++i)
            {
                Transform tr = help0.transform.FindChild(i.ToString());
                delay_do(() => {
                    showHelp0_info(tr);
                }, i * 5);
                
            }
            delay_do(() => {
                help0.transform.DOScaleY( 0, 1).OnComplete(() =>
                {
                    initTile();
                    Destroy(help0);
                });
            }, 13);
            InputManager.lockScreen(13);
            return true;
        }
        state = States.playing;
        return false;
    }
    void showHelpInfo(int type)
    {
        // The panel grows at (0, 2) over 2 seconds and is removed after 7, with input locked for
        // that time.
        GameObject help_obj = Instantiate(Resources.Load("help/" + getHelpName(type))) as GameObject;

        help_obj.transform.localScale = new Vector3(1,0,1 );
        help_obj.transform.position = new Vector2(0, 2);
        help_obj.transform.DOScaleY(1, 2);
        delay_do(() => {
            help_obj.transform.DOScaleY(0, 0.5f).OnComplete(() =>
            {
                Destroy(help_obj);
            });
        }, 7);
        InputManager.lockScreen(7);
    }
	public enum States { 
		mainMenu, playing, end, reStart, pause
	};

    bool showHelp_1(GameObject tile)
    {
        // Only on the first lone tap, tracked by help1: blinks the tile's child 0 and shows help
        // 1. The true result makes tapTile delay the removal by 6 seconds.
        if (PlayerPrefs.GetInt("help1", 0) == 0)
        {
            InputManager.lockScreen(2);
            
            PlayerPrefs.SetInt("help1", 1);
            Transform t = tile.transform.FindChild("0");
            t.gameObject.SetActive(true);
            t.GetComponent<Renderer>().material.DOFade(0, 0);
            t.GetComponent<Renderer>().material.DOFade(1, 0.5f).SetLoops(8, LoopType.Yoyo).OnComplete(() =>
            {
            });
            showHelpInfo(1);
            return true;
        }
        return false;
    }
    bool showHelp_2(ArrayList objs,int info_type)
    {
        // Like showHelp_1, but for groups: help2 for tapped groups and help3 for cascade groups,
        // blinking child 0 of each member.
        if (PlayerPrefs.GetInt("help" + info_type, 0) == 0)
        {
            InputManager.lockScreen(2);
            PlayerPrefs.SetInt("help" + info_type, 1);
            foreach (GameObject o in objs)
            {
                Transform t = o.transform.FindChild("0");
                t.gameObject.SetActive(true);
                t.GetComponent<Renderer>().material.DOFade(0, 0);
                t.GetComponent<Renderer>().material.DOFade(1, 0.5f).SetLoops(8, LoopType.Yoyo).OnComplete(() =>
                {
                });
            }
            showHelpInfo(info_type);
            return true;
        }
        return false;
    }
    public static  void PriErr(bool b)
    {
        // Logs an error when b is false and does nothing otherwise.
        if (!b)
        {

            Debug.LogError("err");
        }
    }
    public static void PriErr(bool b, string str)
    {
        if (!b)
        {

            Debug.LogError(str);
        }
    }

	void conPlay()
	{
        // Continues a finished run after a purchase or share: the cont ad is hidden and the end
        // info closes 1.5 seconds later.
        InputManager.instance.hideMyAd("cont");
        instance.delay_do(() =>
        {
            Gui.instance.hideEndInfo(2);
        }, 1.5f);
    } 
	void FixedUpdate ()
	{
		if (isBuy) {

		
			// buy stays -1 until a result arrives. A value of 1 continues the run and any other
			// value just ends the wait; writing -1 back means each result is handled once.
			string str=PlayerPrefs.GetString("buy","-1");
			if(str!="-1"){
				
				print ("buy result:" + str);
				isBuy = false;
				
				InputManager.lockScreen(0);
				if(str=="1"){
					conPlay ();
				}
				PlayerPrefs.SetString("buy","-1"); 
			}
		}

		//share
		if (isShare) {
            // isShare is cleared on the first success, so a share continues the run only once.
            if (isShared())
            {
                isShare = false;
                conPlay();
            }
		}
	}
}
