/*
 * Scrolls two road segments left at one unit per second and moves whichever one has fallen behind
 * to one road length past the other, so the ground repeats endlessly. Each time a segment jumps,
 * GenRoad places two pipe pairs on it with a random height and gap, but only once bStartGenRoad is
 * set. HideRoad clears the pipes for a fresh round, and Main clears bIsLooping to stop scrolling
 * on death.
 */
using UnityEngine;

public class RoadLooper : MonoBehaviour {

	/// <summary>
	/// Distance between the two segments' starting x positions; every jump places a segment exactly
	/// this far past the other.
	/// </summary>
	protected float road_length;
	public Transform road1,road2;
	public Vector3 pos1;
	public Vector3 pos2;
	public bool bStartGenRoad;
	public bool bIsLooping;
    public Main main;
	/// <summary>
	/// Gap range used while the score is 10 or less; the pair ending in 2 takes over above 10 and
	/// gives a narrower gap.
	/// </summary>
	public float cross_length_min = 1.1f;
	public float cross_length_max = 1.3f;
    public float cross_length_min2 = 0.7f;
    public float cross_length_max2 = 1.1f;
	void Awake()
	{
		road1 = transform.FindChild("road01");
		road2 = transform.FindChild("road02");
		road_length = Mathf.Abs(road1.transform.position.x - road2.transform.position.x);
		pos1 = road1.position;
		pos2 = road2.position;
		bStartGenRoad = false;
		bIsLooping = true;
	}

	// Use this for initialization
	void Start () {
		road_length = Mathf.Abs(road1.transform.position.x - road2.transform.position.x);
	}
	public void HideRoad()
	{
        // Deactivates the pipes and cross triggers on both segments, so nothing collides or scores
        // until GenRoad turns them back on.
        foreach (var road in new[] {road1, road2})
        {
            var up01 = road.FindChild("up01");
            var down01 = road.FindChild("down01");
            var up02 = road.FindChild("up02");
            var down02 = road.FindChild("down02");
            var cross01 = road.FindChild("cross01");
            var cross02 = road.FindChild("cross02");
            up01.gameObject.SetActive(false);
            up02.gameObject.SetActive(false);
            down01.gameObject.SetActive(false);
            down02.gameObject.SetActive(false);
            cross01.gameObject.SetActive(false);
            cross02.gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if (bIsLooping)
	    {
	        road1.position -= new Vector3(1*Time.deltaTime, 0, 0);
	        road2.position -= new Vector3(1*Time.deltaTime, 0, 0);
	        // When road2 has passed the first segment's starting x while still ahead of road1,
	        // road1 has scrolled off and jumps past road2; the else branch handles the mirror
	        // case. E.g. with a start x of 0 and a length of 5, once road2 crosses 0 road1 is near
	        // -5 and moves to about 5.
	        if (road2.position.x < pos1.x && road2.position.x > road1.position.x)
	        {
	            road1.position = road2.position + new Vector3(road_length, 0, 0);
	            GenRoad(road1);
	        }
	        else if (road1.position.x < pos1.x && road1.position.x > road2.position.x)
	        {
	            road2.position = road1.position + new Vector3(road_length, 0, 0);
	            GenRoad(road2);
	        }
	    }
	}
	void GenRoad(Transform road)
	{
		if(bStartGenRoad)
		{
		// The lower pipe's height offset is picked between 0 and 2, and the gap is picked from the
		// easier or harder range depending on the score.
		var down_y_offset = UnityEngine.Random.Range(0f, 2);
        var cross_len = UnityEngine.Random.Range(cross_length_min, cross_length_max);
        if (main.scoreboard._score > 10)
        {
           cross_len = UnityEngine.Random.Range(cross_length_min2, cross_length_max2);
        }
		var up01 = road.FindChild("up01");
		var down01 = road.FindChild("down01");
		var up02 = road.FindChild("up02");
		var down02 = road.FindChild("down02");
		var cross01 = road.FindChild("cross01");
		var cross02 = road.FindChild("cross02");
		up01.gameObject.SetActive(true);
		down01.gameObject.SetActive(true);
		cross01.gameObject.SetActive(true);
		up01.transform.parent = road;
		down01.transform.parent = road;
		down01.transform.localPosition = new Vector3(0,down_y_offset,0);
		// The cross trigger is centred in the gap and its collider is as tall as the gap. E.g.
		// offset 1, lower collider height 4 and gap 1.2 put the cross at 1+2+0.6=3.6 and the upper
		// pipe at 1+4+1.2=6.2.
		cross01.localPosition = new Vector3(0,down_y_offset + down01.GetComponent<BoxCollider>().size.y/2 + cross_len/2);
		up01.transform.localPosition = new Vector3(0,down_y_offset + down01.GetComponent<BoxCollider>().size.y + cross_len);
        var size = cross01.GetComponent<BoxCollider>().size; size.y = cross_len; cross01.GetComponent<BoxCollider>().size = size;
		up02.gameObject.SetActive(true);
		down02.gameObject.SetActive(true);
		cross02.gameObject.SetActive(true);
		up02.transform.parent = road;
		down02.transform.parent = road;
		// The second pair repeats the same offset and gap half the road's collider width to the
		// right.
		down02.transform.localPosition = new Vector3(0.5f*road.GetComponent<BoxCollider>().size.x,down_y_offset,0);
		cross02.localPosition = new Vector3(0.5f*road.GetComponent<BoxCollider>().size.x,down_y_offset + down02.GetComponent<BoxCollider>().size.y/2 + cross_len/2);
		up02.transform.localPosition = new Vector3(0.5f*road.GetComponent<BoxCollider>().size.x,down_y_offset + down02.GetComponent<BoxCollider>().size.y + cross_len);
			size = cross02.GetComponent<BoxCollider>().size;  size.y = cross_len; cross02.GetComponent<BoxCollider>().size = size;
		}
	}
}
