using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A UI tool that paints into its painters at its screen position while it is dragged.
/// sourceTex is the picture the strokes reveal.
/// </summary>
public class ScribbleTool : BaseTool
{
    public Texture2D sourceTex;
    public RenderTexturePainter[] painters;

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        if (painters == null || !drag.canDrag)
        {
            return;
        }
        foreach (RenderTexturePainter painter in painters)
        {
            if (painter)
            {
                painter.Drawing(transform.position);
            }
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        if (painters == null)
        {
            return;
        }
        foreach (RenderTexturePainter painter in painters)
        {
            if (painter)
            {
                painter.EndDraw();
            }
        }
    }
}
