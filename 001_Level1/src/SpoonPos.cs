using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves this object to the pointer's world point, clamped to x -73..97 and y -180..272, while the
/// button is held.
/// </summary>
public class SpoonPos : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
        {
            // Raycasts from this object's position in the pointer's world direction, 10 units,
            // hitting only the "Ray" layer.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y), 10f, 1 << LayerMask.NameToLayer("Ray"));

            float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            float y = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;

                if (x <= -73f)
                {
                    x = -73f;
                }
                if (x >= 97f)
                {
                    x = 97f;

                }
                if (y <= -180f)
                {
                    y = -180f;
                }
                if (y >= 272f)
                {
                    y = 272f;

                }
                transform.position = new Vector3(x, y, transform.position.z);
        }
    }

    /// <summary>
    /// Waits to the end of the frame before re-enabling dragging and this component.
    /// </summary>
    IEnumerator wait()
    {
        yield return new WaitForEndOfFrame();
        GetComponent<ScribbleTool>().SetDragEnable(true);
        gameObject.GetComponent<SpoonPos>().enabled = true;
    }
}
