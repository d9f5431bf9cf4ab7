/*
 * Runs the game as a state machine over 当前状态. Each frame Update applies gravity and tap input to
 * the bird, or walks the death states toward the score screen. Other components push the state
 * forward: GetReadyDlg sets 准备界面2, bird sets 失控 and 死亡 on hits, and statics sets 得分界面 when its
 * animation ends. GameInit resets the dialogs, bird and road for a new round, and the best score
 * persists in PlayerPrefs under "best".
 */
using UnityEngine;
using UnityEngine.UI;

public class Main : MonoBehaviour {
	public enum 状态
	{
		准备界面,
		准备界面2,
		游戏中,
		失控,
		死亡,
		死亡2,
		死亡3,
		得分界面,
	}
	public GetReadyDlg readydlg;
	public bird bird;
	public RoadLooper roadlooper;
	public score scoreboard;
	public statics staticsdlg;

	public 状态 当前状态;

	[HideInInspector]public int bestscore;
	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
		// GetInt returns 0 when no best score has been stored yet.
		bestscore = PlayerPrefs.GetInt("best");
		GameInit();
	}
	void GameInit()
	{
		当前状态 = 状态.准备界面;
		readydlg.gameObject.SetActive(true);
		bird.gameObject.SetActive(true);
		readydlg.EnterReadyScreen();
		bird.PlayBeginAnim();
		roadlooper.bStartGenRoad = false;
		scoreboard.gameObject.SetActive(false);
		staticsdlg.gameObject.SetActive(false);
		roadlooper.bIsLooping = true;
		roadlooper.HideRoad();
	}
	/// <summary>
	/// Maps vertical speed linearly onto a tilt angle, clamped to -90 below speed -6 and to +45
	/// above speed 3; e.g. speed 0 gives 135*6/9-90 = 0, and speed -1.5 gives 135*4.5/9-90 = -22.5.
	/// </summary>
	float GetBirdRotation(float fallingspd)
	{
		const float 最低转角 = -90;
		const float 最高转角 = +45;
		const float 最高速 = 3;
		const float 最低速 = -6;
		if(fallingspd < 最低速)
		{
			return 最低转角;
		}else{
			if(fallingspd > 最高速)
				return 最高转角;
			else
			{
				return (最高转角 - 最低转角)  * (-最低速 + fallingspd) / (最高速 + -最低速) + 最低转角;
			}
		}
	}
	// Update is called once per frame
	void Update () {
		switch(当前状态)
		{
		case 状态.准备界面2:
			if(Input.GetButtonDown("Fire1"))
			{
				bird.StopIdleAnimation();
				readydlg.ToGame();
				roadlooper.bStartGenRoad = true;
				当前状态 = 状态.游戏中;
				scoreboard.gameObject.SetActive(true);
				scoreboard._score = 0;
			}
			break;
		case 状态.游戏中:
		{
			// Gravity of 9 units/s² is added to the velocity by hand each frame; a tap replaces
			// the velocity with a fixed 2.5 upward rather than adding to it.
			bird.rigidbody.velocity += new Vector3(0,-9 * Time.deltaTime,0);
			if(Input.GetButtonDown("Fire1"))
			{
				bird.rigidbody.velocity = new Vector3(0,2.5f,0);
			}
			Vector3 rot = bird.transform.eulerAngles;
			 rot.z = GetBirdRotation(bird.rigidbody.velocity.y);
			bird.transform.eulerAngles = rot;
			break;
		}
		case 状态.失控:
		{
			// After a pipe hit, taps are ignored and gravity doubles, so the bird drops until a
			// collision sets 死亡.
			bird.rigidbody.velocity += new Vector3(0,-9 - 9 ,0) * Time.deltaTime;
			Vector3 rot = bird.transform.eulerAngles;
			rot.z = GetBirdRotation(bird.rigidbody.velocity.y);
			bird.transform.eulerAngles = rot;
			break;
		}
		// The death sequence is spread over three frames: save the best score and stop the road,
		// then open the dialog, then hold the bird still until statics switches to 得分界面.
		case 状态.死亡:
			if(scoreboard._score > bestscore)
			{
				bestscore = scoreboard._score;
				PlayerPrefs.SetInt("best",bestscore);
			}
			bird.rigidbody.velocity = Vector3.zero;
			if(roadlooper.bIsLooping)
			{
				roadlooper.bIsLooping = false;
			}
			staticsdlg.gameObject.SetActive(true);
			当前状态 = 状态.死亡2;
			break;
		case 状态.死亡2:
			staticsdlg.ShowDlg();
			scoreboard.gameObject.SetActive(false);
			bird.rigidbody.velocity = Vector3.zero;
			当前状态 = 状态.死亡3;
			break;
		case 状态.死亡3:
			bird.rigidbody.velocity = Vector3.zero;
			break;
		case 状态.得分界面:
		{
			bird.rigidbody.velocity = Vector3.zero;
			// A tap restarts only when the ray hits a collider whose name contains btnPlay; the
			// dialog is hidden and the score cleared before GameInit.
			if(Input.GetButtonDown("Fire1"))
			{
				var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit rh;
				if(Physics.Raycast(ray,out rh,100,256))
				{
					if(rh.collider.name.Contains("btnPlay"))
					{
						staticsdlg.ExitDlg();
						scoreboard._score = 0;
						GameInit();
					}
				}

			}
		}break;
		}
	}
}
