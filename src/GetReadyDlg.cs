/*
 * Animates the get-ready screen. EnterReadyScreen drops the title in with an elastic ease, then
 * switches Main to 准备界面2 and pulses the second icon's alpha without end. ToGame slides the title
 * back out and hides both icons. The shared tween field is destroyed before each new tween is
 * stored in it, so the previous animation stops first.
 */
using UnityEngine;

public class GetReadyDlg : MonoBehaviour {
	Transform getready;
	Transform type;
	AbstractGoTween tween;
	void Awake()
	{
		getready = transform.FindChild("Icon_GetReady");
		type = transform.FindChild("Icon_Type");
	}
	public void EnterReadyScreen()
	{
		if(tween!=null)tween.destroy();
		getready.gameObject.SetActive(true);
		type.gameObject.SetActive(true);
		var sr = type.gameObject.GetComponent<SpriteRenderer>();
		var tc = sr.color;
		// Alpha starts at zero, so the ping-pong below fades between invisible and the icon's
		// original opaque color.
		sr.color = new Color(tc.r,tc.g,tc.b,0);
		getready.localPosition = new Vector3(0,0.7f,5 - 2.426f);
		tween = Go.to(getready,1,
			new GoTweenConfig().localPosition( new Vector3(0,0.7f,-1),false).setEaseType(GoEaseType.ElasticOut).setDelay(0.5f).onComplete(
				tw=>{
			if(tween!=null)tween.destroy();
				var m = FindObjectOfType<Main>();
				// Main only reacts to the tap that starts play once it sees 准备界面2, so input is
				// ignored until the title has landed.
				m.当前状态 = Main.状态.准备界面2;
				tween = Go.to(sr,0.5f,
					new GoTweenConfig().colorProp("color",new Color(tc.r,tc.g,tc.b,1),false).setIterations(-1,GoLoopType.PingPong));
			}));

	}
	public void ToGame ()
	{
		if(tween!=null)tween.destroy();
		tween = Go.to(getready.transform,1,new GoTweenConfig().localPosition(new Vector3(0,0.7f,5-2.426f),false).setEaseType(GoEaseType.BackOut).onComplete(
				tween2=>{
					getready.gameObject.SetActive(false);
			}
			));
		type.gameObject.SetActive(false);
	}
	void Update () {
		
	}
}
