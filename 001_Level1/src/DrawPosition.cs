using UnityEngine;

public class DrawPosition : MonoBehaviour {


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // With a perspective camera this lands on the near plane, because the mouse position
        // carries z = 0.
        transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}
}
