/*
 * Makes this object follow the pointer inside a fixed region and pulls grains it passes over into
 * the bowl. When a Grain-tagged collider leaves the trigger while the button is down, the grain
 * drops 0.4 units with an InBack ease. It is then replaced by a copy of the Grain resource under
 * the bowl's Allgrain child and destroyed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SearchGrain : MonoBehaviour
{
    public Transform shopBtn;
    public Sprite[] rainFourty;
    GameObject bowl;
    public FU isinlevel3;
    GameObject grain;
    // Use this for initialization
    void Start()
    {   
        bowl = GameObject.FindGameObjectWithTag("Bowl");
        grain = Resources.Load<GameObject>("Grain");
    }

    // Update is called once per frame
    void Update()
    {
        // The object follows only while the pointer's world x is strictly between -1.6 and 1.6 and
        // y is below 4; otherwise it stays where it was.
        if (Camera.main.ScreenToWorldPoint(Input.mousePosition).x < 1.6f)
        {
            if (Camera.main.ScreenToWorldPoint(Input.mousePosition).x > -1.6f)
            {
                if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y < 4f)
                {
                    transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if (Input.GetMouseButton(0) && coll.gameObject.CompareTag("Grain") || Input.GetMouseButtonDown(0) && coll.gameObject.CompareTag("Grain"))
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/pulling_kernels/popcorn_" + Random.Range(1, 14).ToString());
            coll.transform.DOBlendableMoveBy(new Vector3(0, -0.4f, 0), 0.4f).SetEase(Ease.InBack).OnComplete(() =>
            {
                GameObject grainCopy = Instantiate(grain, coll.transform.position, Quaternion.Euler(new Vector3(0, 30, 0)), bowl.transform.Find("Allgrain"));
                grainCopy.SetActive(true);
                Destroy(coll.gameObject);
                if (isinlevel3.level3On)
                {
                    // The sprite index reverses the grain's numeric name, so grain "39" gets
                    // rainFourty[0] and grain "0" gets rainFourty[39].
                    grainCopy.GetComponent<Image>().sprite = rainFourty[39 - int.Parse(coll.name)];
                    grainCopy.GetComponent<Image>().SetNativeSize();
                }
                else
                {
                    grainCopy.GetComponent<Image>().SetNativeSize();
                }
            });
        }
    }
}
