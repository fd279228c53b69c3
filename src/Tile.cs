/*
 * Grid tile moved with DOTween tweens: down drops it down_dis rows, upLine lifts it one row, and
 * type -1 tiles stay put.
 */
using UnityEngine;
using DG.Tweening;

public class Tile : MonoBehaviour {
	public Vector2 ptId;
	[HideInInspector]
	public int down_dis;
	public bool move;
	public int type;
	void Start () {
	
	}

	public void down( float de_time){
		if(down_dis==0 || type==-1){
			return;
		}

		transform.DOMoveY(-down_dis*Game.tile_w,0.2f).SetRelative().SetDelay(de_time).OnComplete(()=>{
		    Sound.instance.soundAt(1,0.5f,0,false);
		});
		// Cleared at once, so a second call before the tween ends does nothing.
		down_dis=0;
	}
	public void setPtId(){
		Vector2 tp=transform.localPosition;
		ptId.x=(int)(tp.x/Game.tile_w);
		ptId.y=(int)(tp.y/Game.tile_w);
	}

	public void upLine( ){
		if(type==-1){
			return;
		}
		transform.DOMoveY(Game.tile_w,0.3f).SetRelative().SetEase(Ease.OutQuad);
	}
}
