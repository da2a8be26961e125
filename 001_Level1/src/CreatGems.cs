/*
 * Counts taps and spawns a gem on every tenth one. The gem is placed under parent, grows from zero
 * scale, jumps to a random point within 2 units of the origin, and is destroyed after 5 s.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class CreatGems : MonoBehaviour
{
    public Transform parent;
    public GameObject gem;
    int tapsSinceGem=0;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            tapsSinceGem++;
            if (tapsSinceGem == 10)
            {
                InsGem();
                tapsSinceGem = 0;
            }
        }
    }
    void InsGem()
    {

        Vector3 target = new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);

        GameObject go = Instantiate(gem);
        go.transform.parent = parent;
        go.transform.localScale = Vector3.zero;
        go.transform.position = Vector3.zero;
        go.transform.DOScale(1, 0.5f);
        // Integer Random.Range excludes its upper bound, so displayIndex falls in 0..9.
        go.GetComponent<DisplaySpriteFrames>().displayIndex = Random.Range(0, 10);
        go.transform.DOJump(target, 1, 2, 1);

        Destroy(go, 5);
    }

}
