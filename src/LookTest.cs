/*
 * Each frame copies the main camera's local Euler angles onto the assigned head transform.
 */
using UnityEngine;

public class LookTest : MonoBehaviour {

    public Transform head;

	void Start () {
		
	}
	
	void Update () {

        head.localEulerAngles = Camera.main.transform.localEulerAngles;
       
    }
}
