using UnityEngine;

/// <summary>
/// Has no behaviour of its own, because Start and Update are empty.
/// </summary>
public class BehaviorManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
