/*
 * Renders chosen transforms into a texture and passes the shot to sprite renderers and texture
 * painters. Capture moves each target and its descendants to the screenShotLayer for the render,
 * then restores their saved layers. CaptureRectToOutputs picks the screen rectangle, and
 * CaptureCamera renders renderCamera into a cleared, screen-sized RenderTexture and reads that
 * rectangle out of it. CaculateTransparentPercent uses the same shot to compare the count of
 * visible pixels with a baseline stored per key. Targets come from captureList at Start or from
 * AddCaptureTarget.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
[ExecuteInEditMode]
public class ScreenCaptureRect : MonoBehaviour {
	public Camera renderCamera;
	public GameObject m_camereZone;
	public RenderTexturePainter outPutPainter;
    public SpriteRenderer outPutSprite;
	public RenderTexturePainter[] outPutPainters;
	public SpriteRenderer[] outPutSprites;

    protected SpriteRenderer defaultRender;

	public Transform[] captureList;
    public Vector2 captureOffset = Vector2.zero;
    public Vector2 captureSize = new Vector2(0.5f,0.5f);
    public string screenShotLayer = "ScreenShot";

	/// <summary>
	/// Targets used by Capture; while it is empty, Capture returns null.
	/// </summary>
	protected List<Transform> _captureList = new List<Transform>();

	/// <summary>
	/// A flat list of saved layers, one per transform, in the order they were visited.
	/// </summary>
	protected List<int> _captureListLayer = new List<int>();

	/// <summary>
	/// Baseline count of visible pixels per key, recorded by the first CaculateTransparentPercent
	/// call for that key.
	/// </summary>
	protected Dictionary<string,int> _alphaDic = new Dictionary<string, int>();

	protected Texture2D _percentShot;

	/// <summary>
	/// False until the outputs have been rescaled once.
	/// </summary>
	private bool scaleOnce = false;
	// Use this for initialization
	void Start () {
		if (captureList != null) {
			_captureList = captureList.ToList();
		}
	}

	public void AddCaptureTarget(Transform target){
		_captureList.Add (target);
	}
	public void ClearAllCaptureTarget()
	{
		scaleOnce = false;
		_captureList.Clear ();
	}
	public Texture2D Capture()
	{
		if (_captureList.Count == 0) {
			return null;
		}
		_captureListLayer.Clear ();
		// The layer of each root and of every descendant is saved, in GetComponentsInChildren
		// order, and put back in the same order after the shot.
		for (int i = 0; i < _captureList.Count; i++) {
			Transform t = _captureList [i];
			foreach (Transform c in t.GetComponentsInChildren<Transform> (true)) {
				_captureListLayer.Add (c.gameObject.layer);
			}
			setLayer (t, LayerMask.NameToLayer (screenShotLayer));
		}
		Texture2D result = CaptureRectToOutputs();
		int k = 0;
		// k walks the same order used when saving, so the hierarchy of the targets must not change
		// during the render.
		for (int i = 0; i < _captureList.Count; i++) {
			Transform t = _captureList [i];
			foreach (Transform c in t.GetComponentsInChildren<Transform> (true)) {
				c.gameObject.layer = _captureListLayer [k++];
			}
		}
		return result;
	}


	/// <summary>
	/// The first call for a key stores the count and returns 1; later calls return the count over
	/// that baseline, so a baseline of 2000 and a count of 500 give 0.25. Pixels with alpha above
	/// 0.001 count as visible.
	/// </summary>
	public float CaculateTransparentPercent(string key)
	{
		Texture2D t = Capture ();
		// The shot of the check before is shown by no output any more, so it is freed here.
		Destroy (_percentShot);
		_percentShot = t;
		Color[] colors = t.GetPixels ();
		int alphaCount = 0;
		for (int i = 0; i < colors.Length; i++) {
			Color c = colors [i];
			if (c.a > 0.001f) {
				alphaCount++;
			}
		}
		if (!_alphaDic.ContainsKey (key)) {
			_alphaDic [key] = alphaCount;
			Debug.Log ("alphaCount: " + alphaCount);
			return 1;
		}else{
			Debug.Log ("alphaCount: " + alphaCount);
			return (float)alphaCount / _alphaDic [key];
		}

	}
	public void ClearTransparentPercent(string key)
	{
		_alphaDic.Remove (key);
	}

	/// <summary>
	/// Drops every baseline, so the next call for any key records a new one.
	/// </summary>
	public void ClearAllTransparentPercent()
	{
		_alphaDic.Clear ();
		_alphaDic = new Dictionary<string, int> ();
	}
	/// <summary>
	/// Sets the layer on the parent and, recursively, on every descendant, inactive ones included.
	/// </summary>
	void setLayer(Transform parent,int layer)
	{
		parent.gameObject.layer = layer;
		for (int i = 0; i < parent.childCount; i++) {
			Transform t = parent.GetChild (i);
			t.gameObject.layer = layer;
			setLayer (t, layer);
		} 
	}
    
    /// <summary>
    /// Returns the shot and hands it to every output that is assigned.
    /// </summary>
    Texture2D CaptureRectToOutputs() {
        //定义截图区域
        
        Vector2 rectSize = captureSize*100;
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
		// With an active zone, child 0 gives the top-left corner and child 1 the bottom-right one,
		// both in world space. Screen y grows upward, so screen points (100,400) and (300,200)
		// give x 100, y 200, width 200 and height 200.
		if (m_camereZone && m_camereZone.activeSelf) {
			Vector3 lefttop = m_camereZone.transform.GetChild (0).position;
			Vector3 rightdown = m_camereZone.transform.GetChild (1).position;
			lefttop = renderCamera.WorldToScreenPoint (lefttop);
			rightdown = renderCamera.WorldToScreenPoint (rightdown);
			rect.x = lefttop.x;
			rect.y = rightdown.y;
			rect.width = rightdown.x - lefttop.x;
			rect.height = lefttop.y - rightdown.y;
		}else{
	        // Without a zone, the rectangle is centred on this object's screen position and moved
	        // by captureOffset in pixels.
	        Vector3 rectScreenPos = renderCamera.WorldToScreenPoint(transform.position);
	        rect.x = rectScreenPos.x - rectSize.x / 2 + captureOffset.x;
	        rect.y = rectScreenPos.y - rectSize.y / 2 + captureOffset.y;
	        rect.size = rectSize;
		}
        //通过RenderTexture抓图截图

        Texture2D shotTex = CaptureCamera(renderCamera, rect);

        // Multiplying localScale would compound, so scaling happens only on the first capture
        // after Start or ClearAllCaptureTarget; every output gets each new shot.
        if (outPutSprites != null) {
            // A single sprite, pivoted at the centre with 100 pixels per unit, is shared by all
            // renderers in the array.
            Sprite s = Sprite.Create(shotTex, new Rect(0, 0, shotTex.width, shotTex.height), Vector2.one * 0.5f,100,0,SpriteMeshType.FullRect);
			foreach (SpriteRenderer r in outPutSprites) {
				r.sprite = s;
			}
			if (!scaleOnce) {
				foreach (SpriteRenderer r in outPutSprites) {
					Vector3 scale = r.transform.localScale;
					// The factor is GetScreenWidth() times 100 over Screen.width, so a value of
					// 10.8 on a 1080-pixel-wide screen gives 1 and leaves the scale unchanged.
					scale.x *= Native2dScreenUtil.GetScreenWidth() * 100.0f / Screen.width;
					scale.y *= Native2dScreenUtil.GetScreenHeight() * 100.0f / Screen.height;
					r.transform.localScale = scale;
				}
			}
        }
        if (outPutSprite != null)
        {
            Sprite s = Sprite.Create(shotTex, new Rect(0, 0, shotTex.width, shotTex.height), Vector2.one * 0.5f,100,0,SpriteMeshType.FullRect);
            outPutSprite.sprite = s;
			if (!scaleOnce) {
				Vector3 scale = outPutSprite.transform.localScale;
				scale.x *= Native2dScreenUtil.GetScreenWidth() * 100.0f / Screen.width;
				scale.y *= Native2dScreenUtil.GetScreenHeight() * 100.0f / Screen.height;
				outPutSprite.transform.localScale = scale;
			}
        }
		if(outPutPainters != null){
			foreach (RenderTexturePainter r in outPutPainters) {
				r.sourceTexture = shotTex;
			}
			if (!scaleOnce) {
				foreach (RenderTexturePainter r in outPutPainters) {
					Vector3 scale = r.transform.localScale;
					scale.x *= Native2dScreenUtil.GetScreenWidth() * 100.0f / Screen.width;
					scale.y *= Native2dScreenUtil.GetScreenHeight() * 100.0f / Screen.height;
					r.transform.localScale = scale;
				}
			}
		}
		if (outPutPainter != null) {
			outPutPainter.sourceTexture = shotTex;
			if (!scaleOnce) {
				Vector3 scale = outPutPainter.transform.localScale;
				scale.x *= Native2dScreenUtil.GetScreenWidth() * 100.0f / Screen.width;
				scale.y *= Native2dScreenUtil.GetScreenHeight() * 100.0f / Screen.height;
				outPutPainter.transform.localScale = scale;
			}
		}
		scaleOnce = true;
        return shotTex;
    }
		
	/// <summary>
	/// Renders the whole screen size off-screen and copies only rect, in that texture's pixel
	/// coordinates.
	/// </summary>
	Texture2D CaptureCamera(Camera camera, Rect rect)
	{
		Rect nativeScreenSizeRect = new Rect();
		nativeScreenSizeRect.size = new Vector2(Screen.width,Screen.height);
		// 创建一个RenderTexture对象
		RenderTexture rt = new RenderTexture((int)nativeScreenSizeRect.width, (int)nativeScreenSizeRect.height, 0);
		// 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
		Graphics.SetRenderTarget(rt);
		// Cleared to transparent, so pixels the camera leaves empty have alpha 0, which the
		// visible-pixel count depends on.
		GL.Clear(true, true, new Color(1f,1f,1f,0f));
		RenderTexture.active = null;
		camera.targetTexture = rt;
		camera.Render();
		// ReadPixels reads from RenderTexture.active, so rt is made active after the render and
		// before the read.
		RenderTexture.active = rt;

		Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
		screenShot.ReadPixels(rect, 0, 0, false);
        // Compressed and then uploaded with Apply before being returned.
        screenShot.Compress(false);
		screenShot.Apply();


		// 重置相关参数，以使用camera继续在屏幕上显示
		camera.targetTexture = null;  
		RenderTexture.active = null;
		// The camera and the active target are reset before the temporary texture is destroyed.
		GameObject.DestroyImmediate(rt);

		return screenShot;
	}
	/// <summary>
	/// Reads rect from the current RenderTexture.active, or from the screen when it is null,
	/// without rendering a camera and without compressing.
	/// </summary>
	Texture2D Capture(Rect rect)
	{
		Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
		screenShot.ReadPixels(rect, 0, 0, false);
		screenShot.Apply();

		return screenShot;
	}
}
