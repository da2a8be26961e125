using UnityEngine;

public class DisplayIcon : MonoBehaviour {

    // Use this for initialization
    void Start()
    {

    }

    void OnBecameVisible()
    {
        DebugConsole.Log("OnBecameVisible");
    }

    ///<summary>
    /// OnBecameInvisible is called when the renderer is no longer visible by any camera.
    ///</summary>
    void OnBecameInvisible()
    {
        DebugConsole.Log("OnBecameInvisible");
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = transform.localPosition;
        // Moves left by 2 local units per second, independent of frame rate.
        pos.x -= Time.deltaTime *2;
        transform.localPosition = pos;
    }
}
