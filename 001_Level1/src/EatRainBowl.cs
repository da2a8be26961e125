/*
 * Shows a stack of five rainbow layers driven by a press combo. Each mouse press adds one, and
 * every 0.3 seconds the combo drops by one and its value decides which layers fade in or out.
 */
using DG.Tweening;
using UnityEngine;

public class EatRainBowl : MonoBehaviour
{
    private float time;
    public ParticleSystem fire;
    private int combo;


    public GameObject rainBow;
    public GameObject rainBow1;
    public GameObject rainBow2;
    public GameObject rainBow3;
    public GameObject rainBow4;

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;

        if (Input.GetMouseButtonDown(0))
        {
            // Counts every press, including presses over UI, and runs before the tick in the same
            // frame.
            combo++;
            Debug.Log(combo);
        }

        if (time >= 0.3f)
        {

            time = 0;
            // The combo drops one step per tick, so a falling combo visits each band and each band
            // fades out the layer above it. For example, combo 6 shows rainBow and rainBow1 and
            // fades rainBow2.
            combo--;
            if (combo <= 0)
            {
                combo = 0;
                closeRainBow(rainBow);
            }
            if (combo >= 2 && combo <= 4)
            {
                openRainBow(rainBow);
                closeRainBow(rainBow1);
            }
            if (combo >= 5 && combo <= 7)
            {
                openRainBow(rainBow);
                openRainBow(rainBow1);
                closeRainBow(rainBow2);

            }
            if (combo >= 8 && combo <= 10)
            {
                openRainBow(rainBow);
                openRainBow(rainBow1);
                openRainBow(rainBow2);
                closeRainBow(rainBow3);
            }
            if (combo >= 11 && combo <= 13)
            {
                // Fire replays on every tick while the combo is 11 or more.
                fire.Play();
                openRainBow(rainBow);
                openRainBow(rainBow1);
                openRainBow(rainBow2);
                openRainBow(rainBow3);
                closeRainBow(rainBow4);

            }
            if (combo >= 14)
            {
                fire.Play();
                openRainBow(rainBow);
                openRainBow(rainBow1);
                openRainBow(rainBow2);
                openRainBow(rainBow3);
                openRainBow(rainBow4);
                // The cap means presses above 14 are lost at the next tick.
                combo = 14;
            }
        }
    }

    void openRainBow(GameObject rainbow)
    {
        rainbow.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).OnComplete(() =>
        {
        });
    }

    void closeRainBow(GameObject rainbow)
    {
        rainbow.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).OnComplete(() =>
        {
        });
    }
}
