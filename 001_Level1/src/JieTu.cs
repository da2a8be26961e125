/*
 * Takes a 768x1136 snapshot from captruCamers on start, shows it in pic and hands it to the
 * RenderTexturePainter on eatPic. Start pauses the game, pushes the canvas plane back and notifies
 * the canvas, and waits for the frame's end. It then calls CaptureCamera, restores the canvas and
 * widens photoIn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class jieTu : MonoBehaviour
{
    public Image mask;
    public Transform container;
    public RawImage pic;
    public GameObject eatPic;
    public RectTransform photoIn;

    public string albumName = "DefaultAlbum";
    public string emailTitle = "email title";
    public string emailContent = "email content!";
    public string facebookContent = "facebook content";
    public string insContent = "ins content";
    public string saveSuccessContent = "Saved succesfully.";

    private byte[] m_bytes;
    private string m_tempPath;
    private Rect m_rect;
    private GameObject m_camereZone;

    //截图的摄像机
    public Camera captruCamers;
    //图片输出
    public SpriteRenderer outPut;


    IEnumerator Start()
    {
        Messenger.DispatchEvent(Director.EVENT_PAUSE);
        Messenger.DispatchEvent("event_popup");
        // Capture area in pixels from the render texture's bottom-left corner; CaptureCamera may
        // shrink it.
        m_rect = new Rect(0, 0, 768, 1136);

        var canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        RectTransform rectc = canvas.GetComponent<RectTransform>();
        pic.GetComponent<AspectRatioFitter>().aspectRatio = 0;
        pic.rectTransform.sizeDelta = new Vector2(768, 1136);
        // The old distance is restored after the shot; DontRequireReceiver means a canvas without
        // an OnCameraStart handler raises no error.
        float plane = canvas.planeDistance;
        canvas.planeDistance = 10000;
        canvas.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);

        yield return new WaitForEndOfFrame();

       Texture2D shot = CaptureCamera(captruCamers, m_rect);
        pic.texture = shot;

        // eatPic is active only while its painter receives the shot.
        eatPic.SetActive(true);
        eatPic.GetComponent<RenderTexturePainter>().sourceTexture = shot;

        eatPic.SetActive(false);


        canvas.planeDistance = plane;
        canvas.SendMessage("OnCameraOver", SendMessageOptions.DontRequireReceiver);

        // Grows photoIn by the capture size, e.g. from (0,0) to 768x1136.
        photoIn.sizeDelta += new Vector2(768, 1136);
        yield return new WaitForSeconds(.1f);
    }

    Texture2D CaptureCamera(Camera camera, Rect rect)
    {
        //创建一个RenderTexture对象  
        var canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();
        // The render texture follows the canvas sizeDelta; the 768x1136 read rect is clipped to it
        // below.
        RenderTexture rt = new RenderTexture((int)canvasRect.sizeDelta.x, (int)canvasRect.sizeDelta.y, -3);
        //临时设置相关相机的targetTexture为rt, 并手动渲染相关相机  
        Graphics.SetRenderTarget(rt);
        // Clears colour and depth of rt to transparent white, so pixels the camera leaves undrawn
        // keep zero alpha.
        GL.Clear(true, true, new Color(1f, 1f, 1f, 0f));
        RenderTexture.active = null;
        camera.targetTexture = rt;
        camera.Render();

        //激活这个rt, 并从中中读取像素。  
        RenderTexture.active = rt;

        // The texture takes the clipped rect's size, so a canvas smaller than 768x1136 is read in
        // full and no further.
        rect.width = Mathf.Min(rect.width, rt.width);
        rect.height = Mathf.Min(rect.height, rt.height);
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
        screenShot.ReadPixels(rect, 0, 0, false);// 注：这个时候，它是从RenderTexture.active中读取像素  
        // false asks Compress for the faster, lower-quality compression; Apply then uploads the
        // result.
        screenShot.Compress(false);
        screenShot.Apply();

        //重置相关参数，以使用camera继续在屏幕上显示  
        camera.targetTexture = null;
        RenderTexture.active = null;

        // Neither the camera nor RenderTexture.active refers to rt any more, so it can be
        // destroyed at once.
        GameObject.DestroyImmediate(rt);
        return screenShot;
    }

    string SaveToLocal()
    {
        if (m_bytes != null && m_bytes.Length > 0)
        {
            if (Application.platform == RuntimePlatform.OSXEditor
                || Application.platform == RuntimePlatform.WindowsEditor)
            {
                // Cutting six characters drops the trailing "Assets", so /Proj/Assets gives
                // /Proj/screenshot.png in the editor.
                var path = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "/screenshot.png";
                System.IO.File.WriteAllBytes(path, m_bytes);
                return path;
            }
            else
            {
                var path = Application.persistentDataPath + "/screenshot.png";
                System.IO.File.WriteAllBytes(path, m_bytes);
                return path;
            }
        }
        // Null or empty bytes write nothing and return null.
        return null;
    }

    void OnDestroy()
    {
        // The captured Texture2D is a Unity object and must be destroyed explicitly to free it.
        Destroy(pic.texture);
        m_bytes = null;
    }
}
