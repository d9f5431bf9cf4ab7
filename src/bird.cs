/*
 * Controls the player object. It picks a child skin on Awake, plays the intro slide and idle bob,
 * and turns physics contacts into state changes on Main. A pipe trigger during 游戏中 switches to 失控
 * with vibration and camera shake. A solid collision sets 死亡, with the same feedback only if it
 * happens during play. Cross triggers add a point.
 */
using UnityEngine;

public class bird : MonoBehaviour {
	public GameObject selected_bird;
	public AbstractGoTween tween;
    public Main main;
	void Awake()
	{
		SelectBird();
	}
	public void PlayBeginAnim()
	{
		if(tween!=null)tween.destroy();
		transform.localEulerAngles = Vector3.zero;
		// Puts the bird at y 0 and 1.5 units left, tweens it 1.5 back to the right, then starts an
		// endless bob of 0.1 units relative to where it stopped.
		transform.position += new Vector3(-1.5f,-transform.position.y,0);
        tween = Go.to(transform, 1,
			new GoTweenConfig().position(transform.position+new Vector3(1.5f,0,0),false).onComplete(tw=>{
				tween = Go.to(transform,1,new GoTweenConfig().localPosition(new Vector3(0,0.1f,0),true).setIterations(-1,GoLoopType.PingPong));
			}));
	}
	public void SelectBird()
	{
		var count = transform.childCount;
		// With more than one child a random one is chosen; a single child is used directly.
		if(count > 1)
		{
			count = UnityEngine.Random.Range(1,count);
		}
		selected_bird = transform.GetChild(count-1).gameObject;
		if(!selected_bird.activeSelf)selected_bird.SetActive(true);
	}

	public void StopIdleAnimation()
	{
		if(tween!=null)tween.destroy();
	}

    void OnCollisionEnter(Collision collision)
    {
        // Contacts with anything whose name contains topcol are ignored, so touching it never ends
        // the run.
        if (collision.collider.name.Contains("topcol"))
        {
            return;
        }
        if (main.当前状态 == Main.状态.游戏中)
	    {
	        //撞地了.

	      main.当前状态 = Main.状态.死亡;
	      Handheld.Vibrate();
	        Go.to(Camera.main.transform, 1, new GoTweenConfig().shake(new Vector3(0.5f, 0.5f, 0.6f), GoShakeType.Position, 1, false));
	    }
	    else
	    {
	        //失控的时候撞墙.
	        main.当前状态 = Main.状态.死亡;
	    }
    }

    void OnTriggerEnter(Collider other)
    {
        // Cross triggers score while playing. Any other trigger is a pipe, and it only causes loss
        // of control while playing.
        if (other.name.Contains("cross"))
        {
            if (main.当前状态 == Main.状态.游戏中)
                main.scoreboard._score++;
        }
        else
        {
            if (main.当前状态 == Main.状态.游戏中)
            {
                //撞墙.
                main.当前状态 = Main.状态.失控;
                Handheld.Vibrate();
                Go.to(Camera.main.transform, 1, new GoTweenConfig().shake(new Vector3(0.5f, 0.5f, 0.6f), GoShakeType.Position, 1, false));
            }
        }
    }
}
