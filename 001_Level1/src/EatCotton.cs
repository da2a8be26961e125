/*
 * Runs a tap-to-eat game in which each press that is not over UI paints at the pointer, advances a
 * completion checker and raises a combo. The combo drops by one on each 0.2 second tick, and its
 * value picks how many of five rainbow layers are faded in, up to a cap of 14. When a checker's
 * progress reaches completeRate, the eating view takes over, this object disables itself, and the
 * combo and rainbows are reset.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EatCotton : MonoBehaviour
{
    public RenderTexturePainter[] painterCanvas;
    public Texture2D penTex;
    //粒子特效
    public ParticleSystem click;
    //父物体
    public Transform parent;
    //预设颗粒
    public GameObject gem;
    public Transform botton;
    public ParticleSystem boom;

    public GameObject lizi;

    public float penScale = 1f;
    public float completeRate = 0.9f;
    private float time;
    public ParticleSystem fire;
    /// <summary>
    /// A press count that decays over time; each tick clamps it to between 0 and 14.
    /// </summary>
    private int combo;
    private int tapsSinceGem = 0;
    public GameObject rainBow;
    public GameObject rainBow1;
    public GameObject rainBow2;
    public GameObject rainBow3;
    public GameObject rainBow4;
    //判断播放声音
    string[] decorationSoundName = new string[] { "yummy", "tasty", "sweet", "delicious" };
    public bool isAtLevel3 = true;
    /// <summary>
    /// Lets "Vo/17" play once per climb to the cap; it is re-armed when the combo passes through 8
    /// to 10.
    /// </summary>
    private bool _isPlay17 = true;
    private int diamondNum = 0;
    // Use this for initialization
    void Start()
    {
        time = 0;
        for (int i = 0; i < painterCanvas.Length; i++)
        {
            painterCanvas[i].brushScale = penScale;
            // The painter's own pen texture is replaced only when one is assigned here.
            painterCanvas[i].penTex = penTex != null ? penTex : painterCanvas[i].penTex;
        }
    }

    bool _openRainBow = true;
    // Update is called once per frame
    void Update()
    {
        // Time accumulates whether or not isAtLevel3 is set, but only the combo tick below resets
        // it.
        time += Time.deltaTime;

        if (isAtLevel3)
        {
            if (time >= 0.2f)
            {
                time = 0;
                // Presses only raise the combo and each tick lowers it by exactly one, so a
                // falling combo steps through every band. For example, five quick presses give 5,
                // and the next tick makes it 4, so rainBow stays in and rainBow1 fades out.
                combo--;
                if (combo <= 0)
                {
                    combo = 0;
                    // Only the bottom layer fades here, because the higher layers were faded out
                    // by the bands on the way down.
                    closeRainBow(rainBow);
                    lizi.SetActive(false);
                }
                // Each band of three fades in the lower layers and fades out the next one up,
                // which keeps the layers stacked. A combo of 1 falls into no band and changes
                // nothing.
                if (combo >= 2 && combo <= 4)
                {
                    openRainBow(rainBow);
                    closeRainBow(rainBow1);
                    lizi.SetActive(false);
                }
                if (combo >= 5 && combo <= 7)
                {
                    openRainBow(rainBow);
                    openRainBow(rainBow1);
                    closeRainBow(rainBow2);
                    lizi.SetActive(false);
                }
                if (combo >= 8 && combo <= 10)
                {
                    openRainBow(rainBow);
                    openRainBow(rainBow1);
                    openRainBow(rainBow2);
                    closeRainBow(rainBow3);
                    lizi.SetActive(false);
                    _isPlay17 = true;
                }
                if (combo >= 11 && combo <= 13)
                {
                    openRainBow(rainBow);
                    openRainBow(rainBow1);
                    openRainBow(rainBow2);
                    openRainBow(rainBow3);
                    closeRainBow(rainBow4);
                    lizi.SetActive(false);
                }
                if (combo >= 14)
                {
                    openRainBow(rainBow);
                    openRainBow(rainBow1);
                    openRainBow(rainBow2);
                    openRainBow(rainBow3);
                    openRainBow(rainBow4);
                    lizi.SetActive(true);
                    if (_isPlay17)
                    {
                        AudioManager.Instance.PlaySoundEffect("Vo/17");
                        _isPlay17 = false;
                    }
                    // Presses beyond the cap are dropped: a combo of 20 becomes 19 on the tick,
                    // then 14.
                    combo = 14;
                }

                // Runs after the decay, so the sound plays on every 0.2 second tick while combo sits
                // at exactly 2 or 8.
                if (combo == 2)
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/rainbow");
                }
                else if (combo == 8)
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/rainbow");
                }
            }
        }




        // The combo tick above still runs while the pointer is over UI; only the handling of
        // presses is skipped.
        if (InputUtil.CheckMouseOnUI())
            return;

        if (Input.GetMouseButtonDown(0))
        {
            ClickTool();
            tapsSinceGem += 1;
            combo += 1;
            // Every fifteenth press plays a random voice line, but it spawns a gem only when
            // isAtLevel3 is set.
            if (tapsSinceGem == 15)
            {
                tapsSinceGem = 0;
                if (isAtLevel3)
                    InsGem();
                AudioManager.Instance.PlaySoundEffect("Vo/" + decorationSoundName[Random.Range(0, decorationSoundName.Length)]);
            }

            click.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            click.Play();
        }
    }

    void ClickTool()
    {
        for (int i = 0; i < painterCanvas.Length; i++)
        {
            // Stopping first restarts the eat sound instead of layering it; this runs once per
            // painter.
            AudioManager.Instance.StopSoundEffect("Vo/eat");
            AudioManager.Instance.PlaySoundEffect("Vo/eat");
            painterCanvas[i].ClickDraw(Input.mousePosition, null, null, 1, null, null);
            // Stamps a 10 by 10 grid of 100 points into the checker, offset 0 to 2.7 screen pixels
            // right and up from the pointer in steps of 0.3.
            for (int j = 0; j < 10; j++)
            {
                for (int u = 0; u < 10; u++)
                {
                    painterCanvas[i].GetComponent<PaintCompleteChecker>().ClickDraw
                        (Input.mousePosition + new Vector3(j * 0.3f, u * 0.3f, 0), null, false);
                }
            }

            // With the default completeRate of 0.9, the game ends once the checker's progress
            // reaches 90 percent.
            if (painterCanvas[i].GetComponent<PaintCompleteChecker>().Progress >= completeRate)
            {
                lizi.SetActive(false);
                // Gems are spawned as children of parent, so this hides every gem that is still on
                // screen.
                for (int k = 0; k < parent.childCount; k++)
                {
                    parent.GetChild(k).gameObject.SetActive(false);
                }
                Level1.LevelPageManager.Instance.gameViewController.Eating(painterCanvas[i]);
                // A deactivated object gets no Update calls, so no more presses or ticks reach the
                // combo once eating starts.
                gameObject.SetActive(false);
                combo = 0;
                time = 0;
                closeRainBow(rainBow);
                closeRainBow(rainBow1);
                closeRainBow(rainBow2);
                closeRainBow(rainBow3);
                closeRainBow(rainBow4);
            }
        }
    }

    private void InsGem()
    {
        Vector3 jumpTarget = new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);
        diamondNum += 1;
        // The cue plays on spawns 3, 6, 9, 12 and so on, but skips multiples of 30.
        if (diamondNum % 3 == 0 && diamondNum % 10 != 0)
        {
            AudioManager.Instance.PlaySoundEffect("Vo/shining");
        }
        GameObject go = Instantiate(gem);
        go.transform.parent = parent;
        go.transform.localScale = Vector3.zero;
        go.transform.position = Vector3.zero;
        go.transform.DOScale(1, 0.5f);
        go.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
        go.GetComponent<SpriteRenderer>().sortingOrder = 5;

        // Frames 0 to 10, where frame 10 plays the coin sound and the rest play the diamond sound.
        go.GetComponent<DisplaySpriteFrames>().displayIndex = Random.Range(0, 11);
        if (go.GetComponent<DisplaySpriteFrames>().displayIndex == 10)
        {
            AudioManager.Instance.PlaySoundEffect("Vo/coin");
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("Vo/diamond");
        }
        go.transform.DOJump(jumpTarget, 1, 2, 1);

        Destroy(go, 5);

        // The collider and SpriteTouch are added at runtime, with SpriteTouch given the Default
        // layer as its mask.
        BoxCollider2D boxCollider = go.AddComponent<BoxCollider2D>();
        boxCollider.isTrigger = true;
        SpriteTouch spriteTouch = go.AddComponent<SpriteTouch>();
        spriteTouch.layerMask = 1 << LayerMask.NameToLayer("Default");
        spriteTouch.onClick.AddListener(() =>
        {
            boom.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            boom.Play();
            AudioManager.Instance.PlaySoundEffect("Vo/shiningsss");
            go.GetComponent<SpriteTouch>().enabled = false;
            go.transform.DOScale(0.2f, 0.5f);
            go.transform.DOLocalMove(botton.position + new Vector3(0, 0, 0), 0.5f).OnComplete(() =>
            {
                // The gem is destroyed when this move completes or when the five second Destroy
                // above fires, whichever comes first.
                Destroy(go);
            });
        });
    }

    void openRainBow(GameObject rainbow)
    {
        // Fades the layer's alpha to fully opaque over half a second.
        rainbow.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).OnComplete(() =>
        {
            for (int i = 0; i < AudioManager.Instance.gameObject.transform.childCount; i++)
            {
            }
        });
    }

    void closeRainBow(GameObject rainbow)
    {
        rainbow.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).OnComplete(() =>
        {
        });
    }

    IEnumerator DelayCallBack(float delay, System.Action callBack)
    {
        // Waits delay seconds of scaled time, then runs callBack if it is not null.
        yield return new WaitForSeconds(delay);
        if (callBack != null)
        {
            callBack();
        }
    }
}
