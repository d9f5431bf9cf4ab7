/*
 * Runs the game-over panel. Start hides every piece, ShowDlg drops the game-over icon in and then
 * reveals the panel, scores and medal with chained tweens, and ExitDlg hides everything again. The
 * fade of the play button sets Main to 得分界面, the state in which Main accepts the restart tap.
 * Scores are read from Main's scoreboard and bestscore when the drop finishes.
 */
using UnityEngine;

public class statics : MonoBehaviour {
	public GameObject Icon_gameover;
	public GameObject Icon_dlg;
	public GameObject btn_play;
	public GameObject btn_top;
	public GameObject medal;
	public GameObject localscore;
	public GameObject bestscore;
    public Main main;
	// Use this for initialization
	void Start () {
		Icon_gameover.SetActive(false);
		Icon_dlg.SetActive(false);
		btn_play.SetActive(false);
		btn_top.SetActive(false);
		medal.SetActive(false);
		localscore.SetActive(false);
		bestscore.SetActive(false);
	}
	public void ShowDlg()
	{

		Icon_gameover.SetActive(true);
		// The icon is lifted 5 units and tweened back down by a relative -5, so it lands where it
		// started.
		Icon_gameover.transform.position += new Vector3(0,5,0);
		var spr = this.btn_play.GetComponent<SpriteRenderer>();
		var color = spr.color;
		// The buttons and panel start fully transparent and later fade to full alpha of their
		// original color.
		color.a = 0;
		spr.color = color;
		var spr2 = this.btn_top.GetComponent<SpriteRenderer>();
		var color2 = spr2.color;
		color2.a = 0;
		spr2.color = color2;
		var spr3 = this.Icon_dlg.GetComponent<SpriteRenderer>();
		var color3 = spr3.color;
		color3.a = 0;
		spr3.color = color3;
		Go.to(Icon_gameover.transform,1,
			new GoTweenConfig().position(new Vector3(0,-5,0),true).setEaseType(GoEaseType.BounceInOut).setDelay(0.5f).onComplete(tween=>{
				Icon_dlg.SetActive(true);
				btn_play.SetActive(true);
				btn_top.SetActive(true);
				localscore.SetActive(true);
				bestscore.SetActive(true);
				medal.SetActive(true);
				// The scores and medal are filled in only when the drop has finished and the panel
				// becomes visible.
				localscore.GetComponent<score>()._score = main.scoreboard._score;
				bestscore.GetComponent<score>()._score = main.bestscore;
				medal.GetComponent<medal>().SetScore(main.scoreboard._score);
			Go.to(Icon_gameover.transform,2,new GoTweenConfig().localRotation(new Vector3(0,0,-45),false).setEaseType(GoEaseType.BounceInOut).onComplete(
				tween2=>{
					// Only the play button's fade completes the state change, so the restart tap
					// is handled only once that button is fully shown.
					Go.to(spr,0.3f, new GoTweenConfig().colorProp("color",new Color(color.r,color.g,color.b,1),false).onComplete(tween3=>{
                        main.当前状态 = Main.状态.得分界面;
                    }));
					Go.to(spr2,0.3f,new GoTweenConfig().colorProp("color",new Color(color2.r,color2.g,color2.b,1),false));
				}));
				Go.to(spr3,0.3f,new GoTweenConfig().colorProp("color",new Color(color3.r,color3.g,color3.b,1),false));
			})
			);
	}
    public void ExitDlg()
    {
        // The rotation is reset because ShowDlg tilts the icon to -45 degrees, and the next drop
        // starts from its current transform.
        Icon_gameover.transform.localEulerAngles = Vector3.zero;
        Icon_gameover.SetActive(false);
		Icon_dlg.SetActive(false);
		btn_play.SetActive(false);
		btn_top.SetActive(false);
		medal.SetActive(false);
		localscore.SetActive(false);
		bestscore.SetActive(false);
    }
}
