/*
 * Keeps an orthographic camera framing two fighters. SetP must run first: it finds the map by the
 * "MAP" tag, caches the main camera and the child CameraShake, and stores both targets; until then
 * Update does nothing. Each frame, HandleZoomCamera picks a zoom from the fighters' separation,
 * centres between them and clamps the view to the map bounds. ShowP1 and ShowP2 narrow the framing
 * to one fighter, and ResetShow restores both. The shake and flash calls forward to CameraShake
 * and fade its FlashFX sprite with DOTween.
 */
using UnityEngine;
using DG.Tweening;

public class CameraFxHandle : SingletonMono<CameraFxHandle>
{

    // Basic
    private Camera _camera;
    private CameraShake _cameraShake;
    private Transform trans;

    private Transform p1;
    private Transform p2;

    private bool isSet = false;

    // Zoom
    private float barrierDistance = 180;
    private float curZoomDimension;
    private float barrierHeight;

    private MapInfo currentMap;

    private Vector3 zoomPos;
    private float targetZoom;
    private float currentZoom;

    private bool showP1 = false;
    private bool showP2 = false;

    public void SetP(Transform p1_, Transform p2_)
    {
        currentMap = GameObject.FindGameObjectWithTag("MAP").GetComponent<MapInfo>();

        trans = transform;
        zoomPos = transform.position;

        targetZoom = 130;

        _camera = Camera.main;
        _cameraShake = (CameraShake)GetComponentInChildren(typeof(CameraShake));

        // The height limit follows the screen aspect: on 1920x1080, 180 * 1080 / 1920 = 101.25.
        barrierHeight = barrierDistance * Screen.height / Screen.width;

        p1 = p1_;
        p2 = p2_;

        showP1 = false;
        showP2 = false;

        isSet = true;
    }

    public void ResetShow()
    {
        showP1 = false;
        showP2 = false;
    }


    void Update()
    {
        if (isSet) HandleZoomCamera();
        
    }

    #region Zoom

    private void HandleZoomCamera()
    {
        Vector3 f1 = p1.position;
        Vector3 f2 = p2.position;

        // Collapsing both points onto one fighter makes the separation zero, so the zoom goes to
        // the close value and the view centres on that fighter.
        if (showP1) f2 = f1;
        else if (showP2) f1 = f2;

        float height = Mathf.Abs(f1.y - f2.y);
        float width = Mathf.Abs(f1.x - f2.x);

        // A horizontal gap of 200, for example, exceeds 180 and widens the view to 175.
        if (height > barrierHeight || width > barrierDistance) targetZoom = 175;
        else targetZoom = 130;

        float viewHeight = _camera.orthographicSize * 2f;
        float viewWidth = viewHeight * Screen.width / Screen.height;

        Vector3 center = ( f1 + f2 ) / 2; 

        // When f2 lies beyond half a view from the camera, the centre is placed so f1 sits 5 units
        // inside the edge nearest it, and the view reaches toward f2. The vertical case below uses
        // a 20-unit margin.
        if (Mathf.Abs(f2.x - trans.position.x) > viewWidth / 2)
        {
            if (f1.x > f2.x) center.x = f1.x - viewWidth / 2 + 5;
            else center.x = f1.x + viewWidth / 2 - 5;
        }

        if (Mathf.Abs(f2.y - trans.position.y) > viewHeight / 2)
        {
            if (f1.y > f2.y) center.y = f1.y - viewHeight / 2 + 20;
            else center.y = f1.y + viewHeight / 2 - 20;
        }

        // The view is kept above ground - 60, below sky + 20 and within left - 20 to right + 20.
        // Ground is applied before sky and left before right, so when the view is larger than the
        // map span, the sky and right limits win.
        float overshoot = (center.y - viewHeight / 2) - (currentMap.ground - 60);
        if (overshoot < 0)
        {
            center.y -= overshoot;
        }

        overshoot = (center.y + viewHeight / 2) - (currentMap.sky + 20);
        if (overshoot > 0)
        {
            center.y -= overshoot;
        }

        overshoot = (center.x - viewWidth / 2) - (currentMap.left - 20);
        if (overshoot < 0)
        {
            center.x -= overshoot;
        }

        overshoot = (center.x + viewWidth / 2) - (currentMap.right + 20);
        if (overshoot > 0)
        {
            center.x -= overshoot;
        }

        center.z = -30;
        zoomPos = center;

        // The view size moves a fraction deltaTime * 7 toward the target each frame, about 0.117
        // at 60 fps. The view size used above is the one from before this step.
        _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, targetZoom, Time.deltaTime * 7);

        
        // The position moves at most 10 units per frame, whatever the frame time.
        trans.position = Vector3.MoveTowards(trans.position, zoomPos, 10);

    }
    #endregion
    public void ShakeNormal()
    {
        _cameraShake.Shake();
    }

    public void ShakeNormalWithFlash()
    {
        _cameraShake.Shake();
        // Killing tweens on the flash sprite stops an earlier fade from fighting the new one.
        // deFlash then fades the flash out after a 0.5 s hold.
        DOTween.Kill(_cameraShake.FlashFX);
        _cameraShake.FlashFX.DOFade(0.3f, 0.2f).OnComplete(deFlash);
    }
    
    public void ShakeShort()
    {
        _cameraShake.ShakeShort();
    }

    public void ShowP1()
    {
        showP1 = true;
        showP2 = false;
    }


    public void ShowP2()
    {
        showP1 = false;
        showP2 = true;
    }

    /// <summary>
    /// A flash shown here stays until this is called with false.
    /// </summary>
    public void ShowFlash(bool isShow)
    {
        DOTween.Kill(_cameraShake.FlashFX);
        if (isShow) _cameraShake.FlashFX.DOFade(0.3f, 0.2f);
        else _cameraShake.FlashFX.DOFade(0, 0.2f);
    }

    private void deFlash()
    {
        _cameraShake.FlashFX.DOFade(0, 0.2f).SetDelay(0.5f);
    }

}
