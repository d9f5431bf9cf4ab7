/*
 * Replaces the medal child named jp with one picked by score: none up to 15, jp01 for 16 to 30,
 * and jp02 above 30. Each new medal pops in from triple size down to normal.
 */
using UnityEngine;

public class medal : MonoBehaviour {

	public void SetScore(int s)
	{
		AddMedal(s);
	}
	void AddMedal(int c)
	{
		var jp = transform.FindChild("jp");
		if(jp!=null)
		{
			// The old medal is removed first, so a score of 15 or less leaves no medal shown.
			GameObject.Destroy(jp.gameObject);
		}
		GameObject medal = null;
		if(c> 15 && c <= 30)
		{
			medal = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefab/jp01"));
		}
		if(c > 30)
		{
			medal = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefab/jp02"));
		}
		if(medal == null)return;
		medal.transform.parent = transform;
		medal.transform.localPosition = Vector3.zero;
		medal.name = "jp";
		medal.transform.localScale = new Vector3(3,3,3);
		Go.to(medal.transform,2,new GoTweenConfig().scale(1).setEaseType(GoEaseType.BounceInOut));

	}
}
