/*
 * Caches, on Start, an optional child named Arrow and the object's Collider2D, and holds spare
 * user fields that other scripts can preset to pass data and a GameObject along with this target.
 */
using UnityEngine;

public class HandleTarget : MonoBehaviour
{
    [HideInInspector]
    public GameObject arrow;
    [HideInInspector]
    public Collider2D col;

    //数据、gameObject引用
    //该引用可根据情况提前设置好数值，增强数据交互能力
    [HideInInspector]
    public GameObject userGameObject;
    [HideInInspector]
    public string userData = "";
    [HideInInspector]
    public int userInteger = 0;
    [HideInInspector]
    public float userFloat = 0;
    [HideInInspector]
    public bool userBool = false;

    private void Start()
    {
        Transform _arrow = transform.Find("Arrow");
        if(_arrow)
        {
            arrow = _arrow.gameObject;
        }
        col = GetComponent<Collider2D>();
    }
}
