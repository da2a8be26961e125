/*
 * Takes a one-off snapshot of what the capture camera sees and hands it to the UI. Start tells the
 * canvas a capture is starting and moves its plane distance out. It then waits for the end of the
 * frame and renders the camera into a RenderTexture. The result is read into a Texture2D, shown in
 * pic and passed to the RenderTexturePainter on eatPic. Afterwards the plane distance is restored
 * and the canvas is told the capture is over. OnDestroy frees the texture.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class Captrue : MonoBehaviour {
    public RawImage pic;
    public GameObject eatPic;

    public RectTransform photoIn;
    public Camera captruCamers;
    private byte[] m_bytes;
    Rect m_rect;

	// Use this for initialization
	IEnumerator Start () {
        m_rect = new Rect(0,0,768, 1136);


        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();

        // Zeroing the fitter's ratio and fixing the size make the RawImage match the 768x1136 rect
        // requested below.
        pic.GetComponent<AspectRatioFitter>().aspectRatio = 0;
        pic.rectTransform.sizeDelta = new Vector2(768, 1136);

        // Keeps the original distance so it can be put back once the capture has been made.
        float plane = canvas.planeDistance;
        canvas.planeDistance = 10000;

        canvas.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);
        // Waiting for the end of the frame lets OnCameraStart receivers and the frame's rendering
        // finish before the manual camera render.
        yield return new WaitForEndOfFrame();
        var t = CaptureCamera(captruCamers, new Rect(0, 0, 768, 1136));

        pic.texture = t;


        eatPic.SetActive(true);
        // The painter gets the canvas size truncated to whole pixels, plus the captured texture as
        // its source.
        eatPic.GetComponent<RenderTexturePainter>().canvasHeight 
             = (int)canvasRect.sizeDelta.y;
        eatPic.GetComponent<RenderTexturePainter>().canvasWidth
            = (int)canvasRect.sizeDelta.x;
        eatPic.GetComponent<RenderTexturePainter>().sourceTexture = t;


        canvas.planeDistance = plane;
        canvas.SendMessage("OnCameraOver", SendMessageOptions.DontRequireReceiver);
        // Adds to photoIn's current size rather than setting it, so a 100x100 rect becomes
        // 868x1236.
        photoIn.sizeDelta += new Vector2(768, 1136 );

        yield return new WaitForSeconds(0.1f);
    }

    Texture2D CaptureCamera(Camera camera, Rect rect)
    {

        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();

        // Sized to the canvas; the 768x1136 capture rect is clipped to it below.
        RenderTexture renderTexture = new RenderTexture((int)canvasRect.sizeDelta.x, (int)canvasRect.sizeDelta.y, -3);

        Graphics.SetRenderTarget(renderTexture);
        // Clearing to white with alpha 0 leaves pixels the camera does not draw transparent in the
        // snapshot.
        GL.Clear(true, true, new Color(1, 1, 1, 0f));
        RenderTexture.active = null;


        camera.targetTexture = renderTexture;
        camera.Render();
        
        // ReadPixels reads from RenderTexture.active, so the camera's target must be active first.
        RenderTexture.active = renderTexture;
        // The texture takes the clipped rect's size, so a canvas smaller than 768x1136 is read in
        // full and no further.
        rect.width = Mathf.Min(rect.width, renderTexture.width);
        rect.height = Mathf.Min(rect.height, renderTexture.height);
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
        screenShot.ReadPixels(rect, 0, 0, false);
        screenShot.Compress(false);
        screenShot.Apply();
        // The camera and active target are detached before the RenderTexture is destroyed.
        camera.targetTexture = null;
        RenderTexture.active = null;

        DestroyImmediate(renderTexture);
        return screenShot;
    }

    void OnDestroy()
    {
        // The Texture2D made by CaptureCamera is not freed automatically, so it is destroyed here.
        Destroy(pic.texture);
        m_bytes = null;
    }
}
