/*
 * Shows gameplay hints and effects in response to Messenger events: a tap marker, a swaying lean
 * marker, a star burst and an eat particle. Each visual is loaded from Resources the first time it
 * is needed and parented to this transform. After that, it is reactivated and moved instead of
 * created again. Listeners are added in OnEnable and removed in OnDisable, so the indicators react
 * only while this component is enabled.
 */
using DG.Tweening;
using UnityEngine;

public class GameIndicatior : MonoBehaviour
{
    /// <summary>
    /// The event names are public so that senders dispatch with the same strings. SHOW_TAP,
    /// SHOW_STAR and SHOW_EAT_PARTICLE carry a world position, SHOW_LEAN carries a position and a
    /// direction flag, and the HIDE events carry nothing.
    /// </summary>
    public const string EVENT_SHOW_EAT_PARTICLE = "EVENT_SHOW_EAT_PARTICLE";
    public const string EVENT_SHOW_STAR = "EVENT_SHOW_STAR";

    public const string EVENT_SHOW_TAP = "EVENT_SHOW_TAP";
    public const string EVENT_HIDE_TAP = "EVENT_HIDE_TAP";

    public const string EVENT_SHOW_LEAN = "EVENT_SHOW_LEAN";
    public const string EVENT_HIDE_LEAN = "EVENT_HIDE_LEAN";

    private Transform tapIndicator;
    private Transform leanIndicator;

    private Particle2DUGUI starParticle; //星星
    private ParticleSystem eatParticle; //star2粒子

    void Start()
    {
    }

    /// <summary>
    /// The first call creates the marker at the given position; later calls reuse it after HideTap
    /// has deactivated it.
    /// </summary>
    public void ShowTap(Vector3 worldPosition)
    {
        if (tapIndicator == null)
        {
            tapIndicator = Instantiate(Resources.Load<Transform>("TapIndicator"));
            tapIndicator.SetParent(transform);
            tapIndicator.position = worldPosition;
            tapIndicator.localScale = Vector3.one;
        }
        else
        {
            tapIndicator.gameObject.SetActive(true);
            tapIndicator.position = worldPosition;
        }
    }

    public void HideTap()
    {
        if (tapIndicator != null)
        {
            tapIndicator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The marker starts at +10° for left or -10° for right. It then swings a relative +20° and
    /// back forever (left 10°↔30°, right -10°↔10°). Setting x scale to -1 mirrors the art for the
    /// right-hand case.
    /// </summary>
    public void ShowLean(Vector3 worldPosition, bool directionRight = false)
    {
        if (leanIndicator == null)
        {
            leanIndicator = Instantiate(Resources.Load<Transform>("LeanIndicator"));
            leanIndicator.SetParent(transform);
            leanIndicator.position = worldPosition;
            leanIndicator.localScale = Vector3.one;
        }
        else
        {
            leanIndicator.gameObject.SetActive(true);
            leanIndicator.position = worldPosition;
        }

        Vector3 euFrom = directionRight ? new Vector3(0, 0, -10) : new Vector3(0, 0, 10);

        leanIndicator.transform.localEulerAngles = euFrom;
        leanIndicator.transform.DOLocalRotate(new Vector3(0, 0, 20), 0.5f, RotateMode.Fast).SetRelative(true)
            .SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);

        var localScale = leanIndicator.transform.localScale;
        localScale.x = directionRight ? -1 : 1;
        leanIndicator.transform.localScale = localScale;
    }

    /// <summary>
    /// The infinite sway tween is killed before hiding, so it doesn't keep running on the inactive
    /// object.
    /// </summary>
    public void HideLean()
    {
        if (leanIndicator != null)
        {
            leanIndicator.DOKill();
            leanIndicator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The sound plays on every call, including the first one that creates the particle.
    /// </summary>
    private void ShowStar(Vector3 worldPosition)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Magic zing");
        if (starParticle == null)
        {
            starParticle = Instantiate(Resources.Load<Particle2DUGUI>("UGUIStar"));

            starParticle.transform.SetParent(transform);
            starParticle.transform.position = worldPosition;
            starParticle.transform.localScale = Vector3.one;
        }
        else
        {
            starParticle.gameObject.SetActive(true);
            starParticle.transform.position = worldPosition;
        }

        starParticle.Play();
    }

    /// <summary>
    /// On first use the particle is only created and placed; it is not explicitly played. A request
    /// that arrives while it is still playing is dropped, and the position is not updated.
    /// </summary>
    private void ShowEatParticle(Vector3 worldPosition)
    {
        if (eatParticle == null)
        {
            eatParticle = Instantiate(Resources.Load<ParticleSystem>("EatParticle"));
            eatParticle.transform.SetParent(transform);
            eatParticle.transform.position = worldPosition;
            eatParticle.transform.localScale = Vector3.one;
        }
        else if (!eatParticle.isPlaying)
        {
            // Clear removes leftover particles, so each replay starts empty.
            eatParticle.Clear();
            eatParticle.Play();
            eatParticle.transform.position = worldPosition;
        }
    }

    /// <summary>
    /// Each AddListener must match its RemoveListener in event name and generic signature,
    /// otherwise OnDisable leaves a stale handler behind.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<Vector3>(EVENT_SHOW_TAP, ShowTap);
        Messenger.AddListener(EVENT_HIDE_TAP, HideTap);
        Messenger.AddListener<Vector3, bool>(EVENT_SHOW_LEAN, ShowLean);
        Messenger.AddListener(EVENT_HIDE_LEAN, HideLean);
        Messenger.AddListener<Vector3>(EVENT_SHOW_STAR, ShowStar);
        Messenger.AddListener<Vector3>(EVENT_SHOW_EAT_PARTICLE, ShowEatParticle);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<Vector3>(EVENT_SHOW_TAP, ShowTap);
        Messenger.RemoveListener(EVENT_HIDE_TAP, HideTap);
        Messenger.RemoveListener<Vector3, bool>(EVENT_SHOW_LEAN, ShowLean);
        Messenger.RemoveListener(EVENT_HIDE_LEAN, HideLean);
        Messenger.RemoveListener<Vector3>(EVENT_SHOW_STAR, ShowStar);
        Messenger.RemoveListener<Vector3>(EVENT_SHOW_EAT_PARTICLE, ShowEatParticle);
    }
}
