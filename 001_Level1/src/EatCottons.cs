/*
 * Turns taps into eating progress on the painter canvases, spawns tappable gems every ten taps,
 * and runs a decaying tap-speed meter that fades rainbow layers in tier by tier. Each tap first
 * paints through ClickTool. If any canvas's PaintCompleteChecker reports Progress at or above
 * completeRate, that canvas goes to the Level2 game controller, this object deactivates, and the
 * meter resets. Otherwise the tap counts toward gems and combo. Every 0.2 s a timer lowers combo
 * and picks the rainbow tier, the lizi object and voice cues.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
public class EatCottons : MonoBehaviour
{
    public RenderTexturePainter[] painterCanvas;
    public float penScale = 1f;
    public Texture2D penTex;
    public float completeRate = 0.9f;
    public ParticleSystem click;


    private bool _isOver = false;
    float offsetx = 1f;
    float offsety = 1f;
    int tapsSinceGem = 0;
    public Transform parent;
    public GameObject gem;
    string[] decorationSoundName = { "yummy", "tasty", "sweet", "delicious" };

    public Transform botton;
    public ParticleSystem boom;
    public GameObject lizi;

    float time;
    public ParticleSystem fire;
    int combo;
    public GameObject rainBow;
    public GameObject rainBow1;
    public GameObject rainBow2;
    public GameObject rainBow3;
    public GameObject rainBow4;
    bool _isPlay17 = true;
    int diamondNum = 0;
    bool _openRainBow = true;
    /// <summary>
    /// Copies the pen settings onto each painter before the first tap. penTex replaces a painter's
    /// own texture only when one is assigned here.
    /// </summary>
    void Start()
    {
        time = 0f;
        for (var i = 0; i < painterCanvas.Length; i++)
        {
            painterCanvas[i].brushScale = penScale;
            painterCanvas[i].penTex = penTex != null ? penTex : painterCanvas[i].penTex;
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ClickTool();
            // A tap that finished eating has handed on and reset the meter: it counts no more.
            if (!gameObject.activeSelf)
            {
                return;
            }
            // tapsSinceGem paces gem spawning while combo feeds the tap-speed meter; they are counted apart
            // so resetting one leaves the other.
            tapsSinceGem++;
            combo++;
            // With a 10-tap cycle, taps 10, 20, 30 and so on each spawn a gem and play one voice
            // line picked at random from the four in decorationSoundName.
            if (tapsSinceGem == 10)
            {
                tapsSinceGem = 0;
                InsGem();

                AudioManager.Instance.PlaySoundEffect("Vo/" + decorationSoundName[UnityEngine.Random.Range(0, decorationSoundName.Length)], 1f, 0);
            }
            click.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            click.Play();
        }

        time += Time.deltaTime;
        if (time >= 0.2f)
        {
            time = 0;
            // With no taps, combo drops by one each 0.2 s, so 14 falls to 0 in about 2.8 s.
            combo--;
            // These are else-if branches, so one tier at most runs per tick. Each tier opens every
            // lower rainbow and closes the one just above, so falling from 11 to 10 fades rainbow3
            // out. Combo 1 matches no tier and leaves the rainbows as they were.
            if (combo <= 0)
            {
                combo = 0;
                closeRainBow(rainBow);
                lizi.SetActive(false);
            }
            else if (combo >= 2 && combo <= 4)
            {
                openRainBow(rainBow);
                closeRainBow(rainBow1);
                lizi.SetActive(false);
            }
            else if (combo >= 5 && combo <= 7)
            {
                openRainBow(rainBow);
                openRainBow(rainBow1);
                closeRainBow(rainBow2);
                lizi.SetActive(false);
            }
            else if (combo >= 8 && combo <= 10)
            {
                openRainBow(rainBow);
                openRainBow(rainBow1);
                openRainBow(rainBow2);
                closeRainBow(rainBow3);
                lizi.SetActive(false);
                // Dropping back into 8..10 re-arms the "Vo/17" cheer for the next time combo reaches
                // 14.
                _isPlay17 = true;
            }
            else if (combo >= 11 && combo <= 13)
            {
                fire.Play();
                openRainBow(rainBow);
                openRainBow(rainBow1);
                openRainBow(rainBow2);
                openRainBow(rainBow3);
                closeRainBow(rainBow4);
                lizi.SetActive(false);
            }
            else if (combo >= 14)
            {
                // Combo can exceed 14 between ticks. For example, 20 fast taps give 20, the tick
                // lowers it to 19, and this branch holds it at 14, so the drain never starts above
                // 14.
                fire.Play();

                openRainBow(rainBow);
                openRainBow(rainBow1);
                openRainBow(rainBow2);
                openRainBow(rainBow3);
                openRainBow(rainBow4);
                // lizi shows only in the top tier; every other branch hides it.
                lizi.SetActive(true);
                if (_isPlay17)
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/17", 1, 0);
                    _isPlay17 = false;
                }
                combo = 14;
            }

            // The rainbow cheer plays on ticks where combo is 2 or 8 after the decrement, whether
            // rising or falling.
            if (combo == 2)
            {
                AudioManager.Instance.PlaySoundEffect("Vo/rainbow", 1, 0);
            }

            if (combo == 8)
            {
                AudioManager.Instance.PlaySoundEffect("Vo/rainbow", 1, 0);
            }
        }
    }
    /// <summary>
    /// Paints the tap on every canvas and checks each one for completion; "Vo/eat" plays once per
    /// canvas on each tap.
    /// </summary>
    void ClickTool()
    {
        for (int i = 0; i < painterCanvas.Length; i++)
        {
            AudioManager.Instance.PlaySoundEffect("Vo/eat", 1, 0);
            painterCanvas[i].ClickDraw(Input.mousePosition);
            // The checker receives a 10 by 10 grid of points, offset 0 to 2.7 screen pixels right
            // and up from the pointer. One tap therefore marks a small square toward progress,
            // while the visible painter gets a single stroke.
            for (int w = 0; w < 10; w++)
            {
                for (int h = 0; h < 10; h++)
                {
                    painterCanvas[i].GetComponent<PaintCompleteChecker>().ClickDraw(Input.mousePosition + new Vector3(w * 0.3f, h * 0.3f, 0));
                }
            }


            // On completion, gems already under parent are hidden and the eaten canvas is handed
            // to the Level2 controller. Combo and time are zeroed and all five rainbows fade out,
            // so the meter starts empty if this object is reactivated.
            if (painterCanvas[i].GetComponent<PaintCompleteChecker>().Progress >= completeRate)
            {
                lizi.SetActive(false);
                for (int j = 0; j < parent.childCount; j++)
                {
                    parent.GetChild(j).gameObject.SetActive(false);
                }
                Level2.LevelPageManager.Instance.gameController.Eating(painterCanvas[i]);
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

    void InsGem()
    {

        Vector3 target = new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);
        // diamondNum counts 1, 2, 3; on the third gem it plays "Vo/shining" and goes back to 0.
        diamondNum++;
        if (diamondNum == 3)
        {
            diamondNum = 0;
            AudioManager.Instance.PlaySoundEffect("Vo/shining", 1, 0);
        }

        GameObject go = Instantiate(gem);
        go.transform.parent = parent;
        go.transform.localScale = Vector3.zero;
        go.transform.position = Vector3.zero;
        go.transform.DOScale(1, 0.5f);
        go.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
        go.GetComponent<SpriteRenderer>().sortingOrder = 5;
        // Here the range is 0..10, one wider than CreatGems uses; index 10 plays the coin sound
        // and 0..9 play the diamond sound.
        go.GetComponent<DisplaySpriteFrames>().displayIndex = Random.Range(0, 11);
        if (go.GetComponent<DisplaySpriteFrames>().displayIndex == 10)
        {
            //金币音效
            AudioManager.Instance.PlaySoundEffect("Vo/coin", 1, 0);
        }
        else
        {
            //钻石音效
            AudioManager.Instance.PlaySoundEffect("Vo/diamond", 1, 0);
        }

        go.transform.DOJump(target, 1, 2, 1);

        // The 5 s timed destroy applies whether or not the gem is tapped; a tap destroys it
        // sooner, when its fly-off ends.
        Destroy(go, 5);

        // The trigger collider gives SpriteTouch something to hit, and its mask is set to the
        // Default layer only.
        BoxCollider2D bc = go.AddComponent<BoxCollider2D>();
        bc.isTrigger = true;
        SpriteTouch spriteTouch = go.AddComponent<SpriteTouch>();
        spriteTouch.layerMask = (1 << LayerMask.NameToLayer("Default"));
        // A tap plays the burst and sound, disables further taps on this gem, then shrinks it as
        // it moves toward botton.
        spriteTouch.onClick.AddListener(delegate
        {
            boom.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            boom.Play();
            AudioManager.Instance.PlaySoundEffect("Vo/shiningsss", 1, 0);
            go.GetComponent<SpriteTouch>().enabled = false;
            go.transform.DOScale(0.2f, 0.5f);
            go.transform.DOLocalMove(botton.position + new Vector3(0, 0, 0), 0.5f).OnComplete(delegate
            {
                Destroy(go);
            });
        });
    }

    void openRainBow(GameObject rainbow)
    {
        rainbow.GetComponent<SpriteRenderer>().DOFade(1f, 0.5f).OnComplete(delegate
        {
            for (int i = 0; i < AudioManager.Instance.gameObject.transform.childCount; i++)
            {
            }
        });
    }
    void closeRainBow(GameObject rainbow)
    {
        rainbow.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f).OnComplete(delegate
        {
        });
    }
    private IEnumerator DelayCallBack(float delay, System.Action callBack)
    {
        yield return new WaitForSeconds(delay);
        if (callBack != null)
            callBack();
    }


}
