/*
 * Draws an integer as a row of digit sprites under a child named board. Setting _score rebuilds
 * the digits and plays a quick shrink from double size down to zoom. Digit prefabs b0 to b9 are
 * loaded in Awake, which must run before the setter is used.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class score : MonoBehaviour {

	protected int __score;
	public float digit_width = 0.3f;
    public float zoom = 1;
	protected GameObject[] digits = new GameObject[10];
    public int _score
    {
        get { return __score; }
        set { 
        __score = value;
		var board = transform.FindChild("board");
		GameObject score;
		// The first set creates the score container; later sets reuse it and destroy its old
		// digits.
		if(board.childCount == 0)
		{
			score = new GameObject("score");
			score.transform.parent = board;
			score.transform.localPosition = Vector3.zero;
		}else{
			score = board.FindChild("score").gameObject;
			score.transform.parent = board;
			score.transform.localPosition = Vector3.zero;

				var list = score.transform.Cast<Transform>().ToList();
			foreach(var child in list)
			{
				Destroy(child.gameObject);
			}
		}

		AddScore(score);
		board.transform.localScale = new Vector3(2,2,1) * zoom;
        Go.to(board.transform, 0.2f, new GoTweenConfig().scale(1 * zoom));
        }
    }

	void Awake()
	{

		for(int i  = 0 ; i < 10 ;i ++)
		{
			digits[i] = Resources.Load<GameObject>("Prefab/b"+i.ToString());
		}
	}

	protected void AddScore(GameObject parent)
	{
		var ds = GetDigits();
		// Digits come least significant first, so the loop runs backwards to lay them out left to
		// right, centred on the container; e.g. 3 digits of width 0.3 sit at -0.3, 0 and 0.3.
		var offset = new Vector3(-ds.Length * digit_width /2 + 0.5f * digit_width,0,0);
		for(int j = ds.Length-1 ; j >= 0 ; j --)
		{
			var digit = (GameObject) GameObject.Instantiate(digits[ds[j]]);
			digit.transform.parent = parent.transform;
			digit.transform.localPosition = offset;
			digit.transform.localScale = new Vector3(1,1,1);
            offset += new Vector3(digit_width,0,0);
		}// for j
	}
	public void Increase()
	{
        this._score ++;
	}
	public int[] GetDigits()
	{
		var s = this.__score;
		// Zero yields a single 0 digit; other values are split off with modulo 10, so 120 gives
		// {0,2,1}.
		if(s == 0)
		{
			return new int[1];
		}
		List<int> lst = new List<int>();
		while(s > 0)
		{
			lst.Add(s%10);
			s/=10;
		}
		return lst.ToArray();
	}
}
