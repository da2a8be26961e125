/*
 * Loads PNG images from the streaming assets folder and applies them as textures or sprites. It
 * also picks display frames from the number at the end of an object's name, and ends a painting
 * step. The loaders are coroutines, so a caller must start them, and the assignment happens once
 * the request finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChangeSkin : MonoBehaviour
{
    private ChangeSkin(){ }
    private static class SingletonHolder {public static ChangeSkin instance = new ChangeSkin();}

    public static ChangeSkin GetInstance() {
        return SingletonHolder.instance;
    }

    public IEnumerator ChangeSourceTex(string url, RenderTexturePainter rtp, ScribbleTool st)
    {
        // The path is the streaming assets root plus url plus ".png", so url carries no extension.
        WWW www = new WWW(ResManager.streamingAssetPath + url + ".png");
        yield return www;
        if (www.isDone)
        {
            Texture2D tex = www.textureNonReadable;
            // Clamp stops edge pixels from wrapping to the opposite side when the texture is
            // sampled at its border.
            tex.wrapMode = TextureWrapMode.Clamp;
            rtp.sourceTexture = tex;
            st.sourceTex = tex;
        }
    }

    public IEnumerator ChangeSourceTexs(string[] url, RenderTexturePainter[] rtps, ScribbleTool[] sts)
    {
        foreach (var item in url)
        {
            WWW www = new WWW(ResManager.streamingAssetPath + item + ".png");
            yield return www;
            if (www.isDone)
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                // Every painter and tool receives each loaded texture in turn, so after the loop
                // all of them hold the texture from the last url.
                foreach (var painter in rtps)
                {
                    painter.sourceTexture = tex;
                }
                foreach (var tool in sts)
                {
                    tool.sourceTex = tex;
                }
            }
        }
    }


    public void ChangeCanvas(RenderTexturePainter rtp,int weith,int height)
    {
        rtp.canvasWidth = weith;
        rtp.canvasHeight = height;
    }

    public IEnumerator ChangeSpriteRender(string url, SpriteRenderer sp)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url + ".png");
        yield return www;
        if (www.isDone)
        {
            Texture2D tex = www.textureNonReadable;
            tex.wrapMode = TextureWrapMode.Clamp;
            // The pivot is at the centre and there are 100 pixels per unit, so a 200 by 100 pixel
            // image becomes a sprite 2 by 1 world units in size.
            sp.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one*0.5f, 100);
        }
    }



    public void ChangePicWithIcon(GameObject go,DisplaySpriteFrames spriteDisplayIndex)
    {
        // Takes the text after the last underscore, and parses the whole name when there is none;
        // int.Parse throws if that text isn't an integer. This overload subtracts one, so "icon_3"
        // selects frame 2, while the Slot overload uses 3 unchanged.
        string suffix = go.name.Substring(go.name.LastIndexOf("_") + 1);
        int index = int.Parse(suffix) - 1;
        spriteDisplayIndex.displayIndex = index;
    }

    public void ChangePicWithIcon(GameObject go, Bone2D.Slot slot)
    {
        string suffix = go.name.Substring(go.name.LastIndexOf("_") + 1);
        int index = int.Parse(suffix);
        slot.displayIndex = index;
    }

    public void PaintOver(ScribbleTool tool, RenderTexturePainter rtp, System.Action callBack)
    {
        // Dragging is switched off before the canvas calls, and a non-null callback runs only
        // after both return.
        tool.SetDragEnable(false);
        rtp.FillCanvas();
        rtp.ResetCanvas();
        if (callBack!=null)
        {
            callBack();
        }
    }

}
