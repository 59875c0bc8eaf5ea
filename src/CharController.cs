/*
 * Empty MonoBehaviour base; its Start and Update do nothing.
 */
using UnityEngine;

public class CharController : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
