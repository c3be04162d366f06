using UnityEngine;

/// <summary>
/// Currently empty.
/// </summary>
public class PortalsController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
