using UnityEngine;

/// <summary>
/// Marker component on road objects with no behavior of its own.
/// </summary>
public class road : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
