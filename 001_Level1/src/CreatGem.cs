/*
 * Spawns a gem under parent on every tenth mouse press. The gem scales up from zero, hops to a
 * random point and is destroyed five seconds later.
 */
using DG.Tweening;
using UnityEngine;

public class CreatGem : MonoBehaviour {

    public Transform parent;
    public GameObject gem;
    private int tapsSinceGem = 0;

	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            tapsSinceGem++;
            if (tapsSinceGem==10)
            {
                InsGem();
                tapsSinceGem = 0;
            }
        }
    }

    private void InsGem()
    {
        Vector3 jumpTarget = new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);
        GameObject go = Instantiate(gem);
        go.transform.parent = parent;
        go.transform.localScale = Vector3.zero;
        go.transform.position = Vector3.zero;
        go.transform.DOScale(1, 0.5f);
        // Random.Range with ints excludes the upper bound, so the frame is 0 through 9.
        go.GetComponent<DisplaySpriteFrames>().displayIndex = Random.Range(0, 10);
        go.transform.DOJump(jumpTarget, 1, 2, 1);

        Destroy(go, 5);
    }
}
