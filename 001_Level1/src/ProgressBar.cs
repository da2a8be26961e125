/*
 * Drives a horizontal bar from a value clamped to 0..1: setting progress tweens a marker bar and a
 * fill width, and replays a light sweep once the previous sweep has reached its right end.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProgressBar : MonoBehaviour {
	const float Light_POS = 270; 
	const float BAR_POS = 335;

	const float MIN_Pro = 30;
	const float MAX_pro = 367;

	public RectTransform bar;
	public RectTransform lights;
	public RectTransform probar;
	private float m_Progress = 0;
	public float progress {
		get { return m_Progress; }
		set {
			m_Progress = value;
			m_Progress = Mathf.Clamp01 (m_Progress);
			if (lights.anchoredPosition.x >= Light_POS-1) {
				lights.DOKill ();
				lights.anchoredPosition = new Vector2 (-Light_POS, lights.anchoredPosition.y);
				lights.DOAnchorPosX (Light_POS, 0.5f).SetDelay(1);
			}
			bar.DOKill ();
			bar.DOAnchorPosX (BAR_POS * m_Progress, 0.15f);

			// E.g. 0.5 gives 198.5, above 183.5, so 183.5; 0 gives 15, clamped up to 30.
			float width = MAX_pro * m_Progress + 15;
			if (width > 183.5f)
				width -= 15;
			var size = new Vector2 (Mathf.Clamp(width, MIN_Pro, MAX_pro), probar.sizeDelta.y);
			probar.DOSizeDelta ( size, 0.15f);
		}
	}
}
