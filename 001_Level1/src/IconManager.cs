using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Holds no behaviour; only its type and object are available to other code.
/// </summary>
public class IconManager : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
