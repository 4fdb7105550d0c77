using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroll view over the city map. A tile point is a point of the content measured from its top
/// left corner (y down is negative), unscaled; the view is taken to fill the screen, centred, one
/// unit a pixel. Moves run over time; with bCheckOut the content is kept covering the view.
/// </summary>
public class ScrollViewCityMap : ScrollRect
{
    public bool bCheckOut = true;

    private bool bMoving = false;
    private float fMoveStart;
    private float fMoveTime;
    private Vector3 vFromPos;
    private Vector3 vToPos;
    private float fFromScale;
    private float fToScale;

    /// <summary>
    /// Moves the content in fTime seconds so the tile point vTile comes under the screen point
    /// vScreen, zooming to fScale on the way (0 keeps the scale).
    /// </summary>
    public void MoveTileToScreenPoint(Vector2 vScreen, Vector3 vTile, float fTime, float fScale = 0)
    {
        StopMovement();
        fFromScale = content.localScale.x;
        fToScale = fScale > 0 ? fScale : fFromScale;
        vFromPos = content.localPosition;
        vToPos = PosFor(vScreen, vTile, fToScale);
        fMoveStart = Time.time;
        fMoveTime = fTime;
        bMoving = true;
    }

    /// <summary>
    /// Zooms to fScale at once; the tile point under vScreen stays there.
    /// </summary>
    public void HandleScale(float fScale, Vector2 vScreen)
    {
        Place(PosFor(vScreen, ConvertScreenToTilePoint(vScreen), fScale), fScale);
    }

    public Vector3 ConvertScreenToTilePoint(Vector2 vScreen)
    {
        float fScale = content.localScale.x;
        Vector2 corner = Corner();
        return new Vector3((vScreen.x - Screen.width * 0.5f - content.localPosition.x) / fScale - corner.x,
            (vScreen.y - Screen.height * 0.5f - content.localPosition.y) / fScale - corner.y, 0);
    }

    /// <summary>
    /// Stops the move and brings back scale 1 and bound checking.
    /// </summary>
    public void ResetData()
    {
        bMoving = false;
        bCheckOut = true;
        Place(content.localPosition, 1);
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        if (!bMoving)
        {
            Place(content.localPosition, content.localScale.x);
            return;
        }
        float k = fMoveTime > 0 ? Math.Min((Time.time - fMoveStart) / fMoveTime, 1f) : 1f;
        bMoving = k < 1f;
        Place(new Vector3(vFromPos.x + (vToPos.x - vFromPos.x) * k, vFromPos.y + (vToPos.y - vFromPos.y) * k, vToPos.z),
            fFromScale + (fToScale - fFromScale) * k);
    }

    /// <summary>
    /// The content position that puts vTile under vScreen at scale fScale.
    /// </summary>
    Vector3 PosFor(Vector2 vScreen, Vector3 vTile, float fScale)
    {
        Vector2 corner = Corner();
        return new Vector3(vScreen.x - Screen.width * 0.5f - fScale * (corner.x + vTile.x),
            vScreen.y - Screen.height * 0.5f - fScale * (corner.y + vTile.y), content.localPosition.z);
    }

    /// <summary>
    /// The content's top left corner from its pivot, unscaled.
    /// </summary>
    Vector2 Corner()
    {
        return new Vector2(-content.pivot.x * content.sizeDelta.x, (1 - content.pivot.y) * content.sizeDelta.y);
    }

    /// <summary>
    /// Sets the content's scale and position; with bCheckOut the position is moved back so the
    /// content covers the view.
    /// </summary>
    void Place(Vector3 vPos, float fScale)
    {
        content.localScale = new Vector3(fScale, fScale, 1);
        if (bCheckOut)
        {
            Vector2 corner = Corner();
            float fHalfW = Screen.width * 0.5f;
            float fHalfH = Screen.height * 0.5f;
            float fLeft = Math.Max(Math.Min(vPos.x + fScale * corner.x, -fHalfW), fHalfW - fScale * content.sizeDelta.x);
            float fTop = Math.Min(Math.Max(vPos.y + fScale * corner.y, fHalfH), fScale * content.sizeDelta.y - fHalfH);
            vPos = new Vector3(fLeft - fScale * corner.x, fTop - fScale * corner.y, vPos.z);
        }
        content.localPosition = vPos;
    }
}
