using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// Tap-speed meter: taps add to combo, and every 0.3 s one is taken away, so the rainbow tiers show
/// how fast the player keeps tapping.
/// </summary>
public class ClickSpeed : MonoBehaviour
{
    float time;
    public ParticleSystem fire;
    int combo;
    public GameObject rainBow;
    public GameObject rainBow1;
    public GameObject rainBow2;
    public GameObject rainBow3;
    public GameObject rainBow4;
    void Update()
    {
        #region

        time += Time.deltaTime;
        if (Input.GetMouseButtonDown(0))
        {
            combo++;
            Debug.Log(combo);
        }
        if (time >= 0.3f)
        {
            time = 0;
            // With no taps, combo drops by one each 0.3 s, so 14 falls to 0 in about 4.2 s.
            combo--;
            if (combo <= 0)
            {
                // combo clamps at 0 and 14, so bursts beyond 14 taps do not pile up a backlog.
                combo = 0;
                closeRainBow(rainBow);
            }
            // combo 1 matches no tier, so nothing changes at that level.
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
                // Fire plays on every tick once combo reaches 11.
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

                combo = 14;
            }
        }
        #endregion


    }

    void openRainBow(GameObject rainbow)
    {
        rainbow.GetComponent<SpriteRenderer>().DOFade(1f, 0.5f).OnComplete(delegate
        {
        });
    }

    void closeRainBow(GameObject rainbow)
    {
        rainbow.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f).OnComplete(delegate
        {
        });
    }

}
