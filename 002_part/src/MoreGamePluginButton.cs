/*
 * Shows a tappable more-games button on Android and iOS, with a child sprite whose app icon
 * rotates, and opens the plugin's more-games view on tap. Start registers the object name with the
 * plugin, optionally requests images, and positions the home-screen variant near the top right of
 * the view. Images come from local file paths supplied by the plugin and are loaded by
 * LoadTextureForSpriteRender, whose callbacks rescale each sprite to a fixed pixel size and size
 * the collider. Update tracks press and release by raycast, and the IMoreGameInterface callbacks
 * refresh textures and pause or resume the seven-second icon rotation.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(SpriteRenderer), typeof(BoxCollider2D))]
public class MoreGamePluginButton : MonoBehaviour, IMoreGameInterface
{

    [Tooltip("如果为null，则使用mainCamera.")] public Camera rayCastCamera = null;
    [Tooltip("是否自动加载，如果为false，需要调用RequestButtonInfo请求加载")] public bool AutoLoad = true;
    [Tooltip("small用于非首页, 首页用应该为false")] public bool isSmall = false;
    public Material material;
    [HideInInspector] public bool isMoreGameShowing = false;
    [Tooltip("点击音效")] public AudioClip clickSound;
    public UnityEvent moreGameDidAppear = new UnityEvent();
    public UnityEvent moreGameDidDisappear = new UnityEvent();
    public UnityEvent onClick = new UnityEvent();

    // Use this for initialization
    IEnumerator Start()
    {
        // On any other platform the object removes itself, so none of the setup below runs there.
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.name = "MoreGameButton";

            _spriteRenderer = GetComponent<SpriteRenderer>();
            _boxCollider2D = GetComponent<BoxCollider2D>();
            // The collider stays off until the button image has loaded, so the empty button can't
            // be tapped.
            _boxCollider2D.enabled = false;

            rayCastMask = LayerMask.NameToLayer("Everything");

            _childIconObj = new GameObject("ChildIcon");
            _childIconObj.transform.parent = transform;
            SpriteRenderer childSr = _childIconObj.AddComponent<SpriteRenderer>();
            // The icon copies the button's sorting layer and order; a small z offset separates it
            // from the button image.
            childSr.sortingLayerName = _spriteRenderer.sortingLayerName;
            childSr.sortingOrder = _spriteRenderer.sortingOrder;
            childSr.sprite = null;

            if (!isSmall && material != null)
            {
                childSr.material = material;
            }

            _childIconObj.transform.localPosition = new Vector3(0, 0.34f, -0.001f);

            if (!rayCastCamera)
            {
                rayCastCamera = Camera.main;
            }

            // The plugin is given the name assigned above, so that name must be set first.
            PluginManager.Instance.moreGame.setGameObjectNameForMGM(gameObject.name);

            if (AutoLoad)
            {
                RequestButtonInfo();
            }

            yield return new WaitForSeconds(0.01f);   // 需要延迟一下，否则批量启动游戏时，准备启动，出现卡顿   

            if(!isSmall)
            {
                //坐标根据是否旋转摆正相应转换
                float scale = transform.parent ? transform.parent.localScale.x : 1;

                //将moregame放在右上角
                Vector3 cameraPos = Camera.main.transform.position;
                // left and up come out as world-space edge coordinates derived from the main
                // camera; they are combined with the camera position and a fixed offset scaled by
                // the parent's x scale.
                float left = -Camera.main.ScreenToWorldPoint(new Vector3(-Screen.width / 2f, 0, 0)).x;
                float up = -Camera.main.ScreenToWorldPoint(new Vector3(0, -Screen.height / 2f, 0)).y;

                transform.position = new Vector3((left + cameraPos.x * 3) / 2, (-up + cameraPos.y) / 2, transform.position.z) + new Vector3(-0.66f, 1.54f, 0)*scale;
            }
        }
    }

    void RequestButtonInfo()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // refresh is called before the image paths are read; if a path is still empty,
            // UpdateButtonTexture returns and OnMoreGameDownloadImagesFinished tries again later.
            PluginManager.Instance.moreGame.refresh();
            UpdateButtonTexture();
            if (!isSmall)
            {
                // Only the home button rotates icons, first after 7 seconds and then every 7
                // seconds.
                InvokeRepeating("ChangeIcons", 7, 7);
            }
        }
    }

    LayerMask rayCastMask;

    bool _isDown;
    /// <summary>
    /// Static, so every button instance advances one shared rotation position; it starts at 1.
    /// </summary>
    static int _iconIndex = 1;
    SpriteRenderer _spriteRenderer;
    BoxCollider2D _boxCollider2D;
    /// <summary>
    /// Target sizes in pixels: the sprite is scaled so its texture covers this many pixels, e.g. a
    /// 206-pixel-wide texture gets an x scale of 103/206 = 0.5.
    /// </summary>
    Vector2 buttonSizeInHome = new Vector2(103, 142);
    Vector2 buttonSizeNotInHome = new Vector2(90, 96);
    Vector2 IconSize = new Vector2(160, 160);
    GameObject _childIconObj = null;

    bool IsInputHitMoregame()
    {
        // A cast with zero direction and zero distance returns every collider overlapping the
        // touch point in world space; the loop looks for this object among them.
        RaycastHit2D[] hits = Physics2D.RaycastAll(rayCastCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0, rayCastMask);
        foreach (RaycastHit2D hit in hits)
        {
            Debug.Log("hit:" + hit.collider.gameObject.name);
            if (hit == true && hit.collider.gameObject == gameObject)
            {
                return true;
            }
        }
        return false;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs only while a touch is present; the mouse-button queries below rely on Unity
        // reporting the first touch as mouse input.
        if (Input.touchCount == 0) return;

        // Two or more simultaneous touches are ignored, so pinches don't press the button.
        if (Input.touchCount < 2)
        {
            // A touch over a UGUI element is dropped before the raycast, so the button isn't
            // pressed through UI drawn on top of it.
            if (CheckMouseOnUGUI()) return;

            if (Input.GetMouseButtonDown(0))
            {
                if (!_isDown)
                {
                    if (IsInputHitMoregame())
                    {
                        _isDown = true;
                        OnMouseDownHandler();
                    }
                }
            }
            else if (_isDown && Input.GetMouseButtonUp(0))
            {
                // The press state is cleared and the tint restored on any release; the click only
                // fires if the release is still over the button.
                _isDown = false;

                if (_spriteRenderer.sprite != null)
                {
                    _spriteRenderer.color = Color.white;
                }

                if (IsInputHitMoregame())
                {
                    OnMouseUpHandler();
                }
            }

        }
    }

    bool CheckMouseOnUGUI()
    {
        //如果点上去是ugui，hit的时候moregame也会被击中，需要过滤掉,
        if (UnityEngine.EventSystems.EventSystem.current)
        {
            // With touches, each finger id is checked separately; without touch, the pointer check
            // falls back to the mouse.
            if (Input.touchSupported && Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                    {
                        return true;
                    }
                }
                return false;
            }
            return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
        }
        return false;
    }

    void UpdateButtonTexture()
    {
        if (isSmall)//非首页的
        {
            string pathIcon = PluginManager.Instance.moreGame.getSmallButtonImagePath();
            if (pathIcon.Length == 0)
                return;

            Debug.Log("small path" + pathIcon);

            pathIcon = "file://" + pathIcon.Replace("//", "/");
            
            StartCoroutine(LoadTextureForSpriteRender(pathIcon, _spriteRenderer, 
                ()=> {
                    _boxCollider2D.enabled = true;

                    Rect rect;
                    rect = _spriteRenderer.sprite.textureRect;

                    transform.localScale = new Vector3(buttonSizeNotInHome.x / rect.width, buttonSizeNotInHome.y / rect.height, 1);
                    // Collider size is the pixel size divided by 100, matching the 100 pixels per
                    // unit that Sprite.Create uses by default, so it covers the unscaled sprite.
                    _boxCollider2D.size = new Vector2(rect.width / 100, rect.height / 100);

                    Debug.Log("box collider size(" + _boxCollider2D.size.x + ", " + _boxCollider2D.size.y + ")");
                }));

        }
        else//首页的
        {
            string appIconPath = PluginManager.Instance.moreGame.getFirstAppIconPath();
            string buttonImagePath = PluginManager.Instance.moreGame.getButtonImagePath();

            Debug.Log("appIconPath:" + appIconPath + "len:" + appIconPath.Length + "\nbuttonImagePath:" + buttonImagePath + buttonImagePath.Length);

            // Both images are needed; if either path is empty nothing is loaded and a later
            // download-finished callback tries again.
            if (appIconPath.Length == 0 || buttonImagePath.Length == 0)
            {
                return;
            }

            appIconPath = "file://" + appIconPath.Replace("//", "/");
            buttonImagePath = "file://" + buttonImagePath.Replace("//", "/");

            Debug.Log("appIconPath:" + appIconPath + "\nbuttonImagePath:" + buttonImagePath );

            StartCoroutine(LoadTextureForSpriteRender(buttonImagePath, _spriteRenderer, 
                ()=> {
                    _boxCollider2D.enabled = true;

                    Rect rect;
                    rect = _spriteRenderer.sprite.textureRect;

                    transform.localScale = new Vector3(buttonSizeInHome.x / rect.width, buttonSizeInHome.y / rect.height, 1);
                    _boxCollider2D.size = new Vector2(rect.width / 100, rect.height / 100);
                }));

            StartCoroutine(LoadTextureForSpriteRender(appIconPath, _childIconObj.GetComponent<SpriteRenderer>(), 
                ()=> {
                    Rect rect;
                    rect = _childIconObj.GetComponent<SpriteRenderer>().sprite.textureRect;

                    _childIconObj.transform.localScale = new Vector3(IconSize.x / rect.width, IconSize.y / rect.height, 1);                  
                }));

        }
    }

    void ChangeIcons()
    {
        Debug.Log("ChangeIcons");
        var pathAppIcons = PluginManager.Instance.moreGame.getIconsPath();
        if (pathAppIcons == null || pathAppIcons.Count == 0)
            return;

        // Wraps the shared index, e.g. with 3 paths an index of 3 becomes 0.
        if (_iconIndex >= pathAppIcons.Count)
        {
            _iconIndex = 0;
        }

        string appIconPath = pathAppIcons[_iconIndex];
        // An empty entry falls back to the first app icon path; if that is empty too, this
        // rotation step is skipped.
        if (appIconPath.Length == 0)
        {
            appIconPath = PluginManager.Instance.moreGame.getFirstAppIconPath();
        }

        if (appIconPath.Length == 0)
        {
            return;
        }

        // If the button image has no sprite yet, another load is attempted here; its callback
        // resizes the sprite and collider.
        if (_spriteRenderer.sprite == null)
        {
            string buttonImagePath = PluginManager.Instance.moreGame.getButtonImagePath();

            Debug.Log("buttonImagePath:" + buttonImagePath + buttonImagePath.Length);

            if(buttonImagePath.Length != 0)
            {
                buttonImagePath = "file://" + buttonImagePath.Replace("//", "/");

                StartCoroutine(LoadTextureForSpriteRender(buttonImagePath, _spriteRenderer, ()=> {
                    Rect rect;
                    rect = _spriteRenderer.sprite.textureRect;
                    transform.localScale = new Vector3(buttonSizeInHome.x / rect.width, buttonSizeInHome.y / rect.height, 1);
                    _boxCollider2D.size = new Vector2(rect.width / 100, rect.height / 100);

                    Debug.Log("buttonImagePath:" + rect.width + "," + rect.height + ", Scale:" + transform.localScale.x);
                }));
            }          
        }
        else
        {
            Debug.Log("ChangeIcons _spriteRenderer.sprite is not null");
        }

        // The icon fades out over 0.3 seconds, is hidden by zero scale while its new texture
        // loads, then is made opaque and rescaled in the load callback.
        _childIconObj.transform.GetComponent<SpriteRenderer>().DOFade(0f, 0.3f).OnComplete(  
            () =>
        {
            _childIconObj.transform.localScale = Vector3.zero; 
            StartCoroutine(LoadTextureForSpriteRender("file://" + appIconPath, _childIconObj.GetComponent<SpriteRenderer>(), 
                ()=> {
                    _childIconObj.transform.GetComponent<SpriteRenderer>().DOFade(1f, 0.0f);

                    Rect rect;
                    rect = _childIconObj.GetComponent<SpriteRenderer>().sprite.textureRect;

                    _childIconObj.transform.localScale = new Vector3(IconSize.x / rect.width, IconSize.y / rect.height, 1);                  
                }));
        });

        // The index advances immediately, before the fade or load finishes.
        _iconIndex++;
    }

    void OnMouseDownHandler()
    {
        // No gray pressed tint while the more-games view is already open.
        if (isMoreGameShowing) return;

        if (_spriteRenderer.sprite != null)
        {
            _spriteRenderer.color = Color.gray;
        }
    }

    void OnMouseUpHandler()
    {
        if (clickSound)
        {
            AudioSource.PlayClipAtPoint(clickSound, Camera.main.transform.position);
        }


        onClick.Invoke();
        // Listeners of onClick run before the plugin is asked to show the view.
        PluginManager.Instance.moreGame.show(2);
    }

    #region IMoreGameInterface
    public void OnMoreGameDownloadImagesFinished(string message)
    {
        Debug.Log("OnMoreGameDownloadImagesFinished:" + message);

        UpdateButtonTexture();
    }
    public void OnMoreGameDidAppear(string message)
    {
        isMoreGameShowing = true;
        // Icon rotation is stopped while the view is open and restarted for the home button when
        // it closes.
        CancelInvoke("ChangeIcons");
        if (moreGameDidAppear != null)
        {
            moreGameDidAppear.Invoke();
        }
    }
    public void OnMoreGameDidDisappear(string message)
    {
        isMoreGameShowing = false;
        if (!isSmall)
        {
            InvokeRepeating("ChangeIcons", 7, 7);
        }
        if (moreGameDidDisappear != null)
        {
            moreGameDidDisappear.Invoke();
        }
    }
    #endregion
    
    /// <summary>
    /// Loads url into sr as a center-pivot sprite, then runs callBack whether or not the load
    /// succeeded, and disposes the request afterward.
    /// </summary>
    IEnumerator LoadTextureForSpriteRender(string url, SpriteRenderer sr, System.Action callBack = null)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            var t = www.textureNonReadable;
            if (t != null)
            {
                if (sr.sprite && sr.sprite.texture)
                {
                    // The old texture and sprite are destroyed before replacement, since assigning
                    // a new sprite doesn't free them.
                    DestroyImmediate(sr.sprite.texture, false);
                    DestroyImmediate(sr.sprite, false);
                }
                sr.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f);
            }
        }

        if (callBack != null)
        {
            callBack();
        }
        www.Dispose();
    }
}
