using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts grains leaving this trigger, starting from 39 set in Start.
/// </summary>
public class PeelFinish : MonoBehaviour
{
    public int grain;
    // Use this for initialization
    void Start()
    {
        grain = 39;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if(coll.gameObject.tag.Equals("Grain"))
        {
            // No lower bound, so extra exits push the count below zero.
            grain--;
        }
    }
}
