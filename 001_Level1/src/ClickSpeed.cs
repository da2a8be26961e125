using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// Tap-speed meter: taps add to num, and every 0.3 s one is taken away, so the rainbow tiers show
/// how fast the player keeps tapping.
/// </summary>
public class ClickSpeed : MonoBehaviour
{
    float time;
    public ParticleSystem fire;
    int num;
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
            num++;
            Debug.Log(num);
        }
        if (time >= 0.3f)
        {
            time = 0;
            // With no taps, num drops by one each 0.3 s, so 14 falls to 0 in about 4.2 s.
            num--;
            if (num <= 0)
            {
                // Num clamps at 0 and 14, so bursts beyond 14 taps do not pile up a backlog.
                num = 0;
                closeRainBow(rainBow);
            }
            // Num 1 matches no tier, so nothing changes at that level.
            if (num >= 2 && num <= 4)
            {
                openRainBow(rainBow);
                closeRainBow(rainBow1);
                
            }
            if (num >= 5 && num <= 7)
            {
                openRainBow(rainBow);
                openRainBow(rainBow1);
                closeRainBow(rainBow2);
            }
            if (num >= 8 && num <= 10)
            {
                openRainBow(rainBow);
                openRainBow(rainBow1);
                openRainBow(rainBow2);
                closeRainBow(rainBow3);
            }
            if (num >= 11 && num <= 13)
            {
                // Fire plays on every tick once num reaches 11.
                fire.Play();
                openRainBow(rainBow);
                openRainBow(rainBow1);
                openRainBow(rainBow2);
                openRainBow(rainBow3);
                closeRainBow(rainBow4);
            }
            if (num >= 14)
            {
                fire.Play();
                openRainBow(rainBow);
                openRainBow(rainBow1);
                openRainBow(rainBow2);
                openRainBow(rainBow3);
                openRainBow(rainBow4);

                num = 14;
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
