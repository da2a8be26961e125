/*
 * While another collider stays inside this trigger, fades in the sibling "Piece" image for
 * Grain-tagged objects, or a named child of Piece for Machine-tagged ones.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CornInScoop : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    private void Update()
    {

    }

    private void OnTriggerStay2D(Collider2D coll)
    {
        if(coll.gameObject.tag == "Grain")
        {
            // Once Piece has any child, the Grain case returns without fading anything.
            if(transform.parent.Find("Piece").childCount > 0)
            {
                return;
            }
            transform.parent.Find("Piece").GetComponent<Image>().DOFade(1,0.5f);
        }
        if(coll.gameObject.tag == "Machine")
        {
            // The child name is the Machine's first Full_Body image sprite name with its first 8
            // characters removed.
            string motorName = coll.transform.Find("Full_Body").GetChild(0).GetComponent<Image>().sprite.name.Remove(0, 8);
            // Moving the match last draws it above the other Piece children before it fades in.
            transform.parent.Find("Piece").Find(motorName).SetAsLastSibling();
            transform.parent.Find("Piece").Find(motorName).GetComponent<Image>().DOFade(1, 0.5f);
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        
    }

}
