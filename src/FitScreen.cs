/*
 * Stretches this object's sprite so it exactly fills the main camera's view at the given depth. It
 * runs on start, in edit mode too, and again whenever Fit is called.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class FitScreen : MonoBehaviour {
	public float distance = 5;
	void Start () {
		Fit();
	}
	public void Fit ()
	{
		var sr = this.GetComponent<SpriteRenderer>();
		var size = sr.sprite.bounds.size;
		var c = Camera.main;
		Vector3 leftdown = c.ScreenToWorldPoint(new Vector3(0,0,distance));
		Vector3 leftup = c.ScreenToWorldPoint(new Vector3(0,c.pixelHeight,distance));
		Vector3  rightdown = c.ScreenToWorldPoint(new Vector3(c.pixelWidth,0,distance));		
		// Width is the world distance between the bottom corners and height between the left
		// corners, each divided by the sprite's unscaled size; e.g. a 10-unit-wide view over a
		// 2-unit sprite gives an x scale of 5.
		this.transform.localScale = new Vector3(Vector3.Distance(leftdown,rightdown)/size.x,Vector3.Distance(leftdown, leftup)/size.y,1);
	}

	void Update () {
		
	}
}
