/*
 * Has no behaviour: its Start and Update methods are both empty.
 */
using UnityEngine;

public class ClosePanel : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
