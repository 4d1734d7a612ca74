/*
 * Drives the in-app purchase popup that ends freemium mode, and the AdMob banner shown while
 * freemium mode is on. Awake registers the static instance. When freemium is activated it also
 * sets the product id, initializes AdMob and finds the UIManager; otherwise it deactivates the
 * whole object. The static wrappers forward to that instance and do nothing when there is none.
 * Opening the popup hides the HUD cameras, the menu button and the banner. Closing restores them,
 * and reopens the banner only if it was up before and freemium is still on.
 */
using UnityEngine;
using System.Collections;

public class Freemium : InAppPopupBase
{
    /// <summary>
    /// Shared by all instances, so OpenAdMob and CloseAdMob create or destroy the banner only when
    /// its state actually changes.
    /// </summary>
    private static  bool s_bIsAdMobOpened = false;

    public delegate void TransactionDelegate(bool bOk);
    public TransactionDelegate m_transactionCbk = null;
    public Transform m_trPopup = null;
    public Camera m_freemiumCam = null;
    public PackedSprite[] m_menuFxSpriteArray = null;
    /// <summary>
    /// Degrees per second for the sprite at the same index; a missing entry means that sprite does
    /// not rotate.
    /// </summary>
    public float[] m_fRotSpeedFxArray = null;

    /// <summary>
    /// Set in Open to record whether the banner was up, so Close knows whether to bring it back.
    /// </summary>
    private bool m_bWasAdMobShowed = false;
    private UIManager m_UIManager = null;
    private GameContext m_gameContext = null;

    static Freemium s_instance = null;

    void Awake()
    {
        s_instance = this;

        m_gameContext = GameSingleton.Instance.context;

        if(GameContext.IsFreemiumActivated())
        {
            string sProductId = GameContext.INAPP_PRODUCTID;
            SetProductId(sProductId);

            InitAdMob(gameObject.name);

            // Retrieving the UI Manager
            m_UIManager = (UIManager)FindObjectOfType(typeof(UIManager));
        }
        else
        {
            // Deactivates this object and its children, so Update and the popup never run when
            // freemium is off.
            gameObject.SetActiveRecursively(false);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_UIManager = null;
        m_gameContext = null;
    }

    void Update()
    {
        UpdateFxSprites();
    }

    void ShowPopup(bool bShow)
    {
        if (m_trPopup != null)
        {
            lwUtils.SetRendererRecursively(m_trPopup, bShow);
            lwUtils.SetColliderRecursively(m_trPopup, bShow);
        }

        if (m_freemiumCam != null)
        {
            m_freemiumCam.enabled = bShow;
        }

        // HUD button & cameras
        if (m_menuBtn != null)
        {
            lwUtils.SetRendererRecursively(m_menuBtn.transform, !bShow);
            lwUtils.SetColliderRecursively(m_menuBtn.transform, !bShow);
        }

        // Every UI camera except the freemium one is deactivated while the popup shows and
        // reactivated when it closes.
        if(m_UIManager != null)
        {
            // Only the HUD cameras have to be disabled (not the Freemium one)
            int nNbUiCameras = m_UIManager.uiCameras.Length;
            for(int iCamera = 0; iCamera < nNbUiCameras; ++iCamera)
            {
                if(m_UIManager.uiCameras[iCamera].camera != m_freemiumCam)
                {
                    m_UIManager.uiCameras[iCamera].camera.gameObject.active = !bShow;
                }
            }
        }
    }

    public static Freemium GetInstance()
    {
        return s_instance;
    }

    public static void OpenPopup()
    {
        if (s_instance != null)
        {
            s_instance.Open();
        }
    }

    public static void ClosePopup()
    {
        if (s_instance != null)
        {
            s_instance.Close();
        }
    }

    public static bool IsPopupOpened()
    {
        if (s_instance != null)
        {
            return s_instance.IsVisible();
        }

        return false;
    }

    public static void ShowMenuButton()
    {
        if (s_instance != null)
        {
            s_instance.StartShowMenuButton();
        }
    }

    public static void HideMenuButton()
    {
        if (s_instance != null)
        {
            s_instance.StartHideMenuButton();
        }
    }

    public static void InitAdMob(string sObjectName)
    {
        ASE_AdMob.SetGameObjectName(sObjectName);

        // Test ads are requested in every build that is not the master version.
        bool bIsTestingAd = !GameContext.MASTER_VERSION;
        ASE_AdMob.Init(GameContext.ADMOB_PUBLISHERID, bIsTestingAd);
    }

    public static void OpenAdMob()
    {
        if(!s_bIsAdMobOpened)
        {
            ASE_AdMob.CreateBanner(ASE_AdMob.AdMobBannerType.SmartBannerLandscape, true);
            s_bIsAdMobOpened = true;
        }
    }

    public static void CloseAdMob()
    {
        if(s_bIsAdMobOpened)
        {
            ASE_AdMob.DestroyBanner();
            s_bIsAdMobOpened = false;
        }
    }

    public static void SetSharedOnFacebook(bool bHasShared)
    {
        // Stored as 1 or 0 under "FreemiumFacebookShared" in PlayerPrefs; HasSharedOnFacebook
        // treats a missing key as not shared.
        PlayerPrefs.SetInt("FreemiumFacebookShared", (bHasShared) ? 1 : 0);
    }

    public static bool HasSharedOnFacebook()
    {
        return (PlayerPrefs.GetInt("FreemiumFacebookShared", 0) == 1);
    }

    public override void Open()
    {
        base.Open();        
        ShowPopup(true);
        
        // Must be read before CloseAdMob clears the shared flag.
        m_bWasAdMobShowed = s_bIsAdMobOpened;
        CloseAdMob();
    }

    public override void OnMenu()
    {
        base.OnMenu();

        m_menuBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);        
        m_gameContext.PlayOneShotSFX(SFX.Validate);
    }

    public override void Close()
    {
        base.Close();
        ShowPopup(false);

        // After a successful purchase freemium is off, so the banner stays closed even if it was
        // showing before Open.
        if(m_bWasAdMobShowed && GameContext.IsFreemiumActivated())
        {
            OpenAdMob();
        }

        m_gameContext.PlayOneShotSFX(SFX.Back);
    }

    public override void OnConfirm()
    {
        base.OnConfirm();

        iOSTools.ShowActivityIndicator(true);
        DisablePopupButtons();

        // In the editor a successful transaction is simulated and the popup is closed at once.
        if(Application.isEditor)
        {
            OnTransactionEnded(true);
            Close();
        }

        m_gameContext.PlayOneShotSFX(SFX.Validate);
    }
    
    public override void OnRestore()
    {
        base.OnRestore();

        iOSTools.ShowActivityIndicator(true);
        DisablePopupButtons();

        if (Application.isEditor)
        {
            OnTransactionEnded(true);
            Close();
        }

        m_gameContext.PlayOneShotSFX(SFX.Validate);
    }

    public override void OnTransactionEnded(bool bOk)
    {
        iOSTools.ShowActivityIndicator(false);

        // Success turns freemium off and hides the menu button, which also closes the banner. The
        // buttons are re-enabled and the callback gets the result whether or not the transaction
        // succeeded.
        if (bOk)
        {
            GameContext.SetFreemiumActivation(false);
            StartHideMenuButton();
        }
        
        EnablePopupButtons();

        if (m_transactionCbk != null)
        {
            m_transactionCbk(bOk);
        }
    }

    public override void OnRestoreCompletedTransactionEnded(bool bOk)
    {
        iOSTools.ShowActivityIndicator(false);

        // The buttons come back only while freemium is still on; if a successful transaction
        // already turned it off, they stay disabled.
        if (GameContext.IsFreemiumActivated())
        {
            EnablePopupButtons();
        }
    }

    void UpdateFxSprites()
    {
        int nNbSprites = m_menuFxSpriteArray.Length;
        for(int iSprite = 0; iSprite < nNbSprites; ++iSprite)
        {
            PackedSprite sprite = m_menuFxSpriteArray[iSprite];
            float fRotSpeed = 0.0f;
            if(m_fRotSpeedFxArray != null && iSprite < m_fRotSpeedFxArray.Length)
            {
                fRotSpeed = m_fRotSpeedFxArray[iSprite];
            }

            // The angle comes from Time.time rather than being accumulated, so a speed of 90 at 2
            // seconds gives 180 degrees.
            sprite.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Time.time * fRotSpeed);
        }
    }

    void StartShowMenuButton()
    {
        // Stopping by name cancels a slide still in progress, so two coroutines never move the
        // button at once. Stopping by name needs the string form of StartCoroutine.
        StopCoroutine("MoveMenuButton");
        StartCoroutine("MoveMenuButton", 220.0f);

        // Reopen AdMob
        OpenAdMob();
    }

    void StartHideMenuButton()
    {
        StopCoroutine("MoveMenuButton");
        StartCoroutine("MoveMenuButton", -220.0f);

        // Close AdMob
        CloseAdMob();
    }

    /// <summary>
    /// Moves the button at constant speed so the trip takes about half a second whatever the
    /// distance: from x = -220 to 220 the speed is 440 / 0.5 = 880 units per second. Multiplying
    /// both sides of the loop test by the sign lets one condition handle moves in either direction.
    /// </summary>
    IEnumerator MoveMenuButton(float fPosX)
    {
        if (m_menuBtn != null)
        {
            Transform tr = m_menuBtn.transform;

            const float fDuration = (0.5f);

            float fX = tr.localPosition.x;
            float fDeltaX = fPosX - fX;
            float fSign = Mathf.Sign(fDeltaX);
            float fSpeed = fDeltaX / fDuration;

            while (tr.localPosition.x * fSign < fPosX * fSign)
            {
                tr.localPosition += Vector3.right * (fSpeed * Time.deltaTime);
                yield return null;
            }
        }
    }

    void AdMobEvent(string sData)
    {
        ASE_AdMob.AdMobEvent eEvent = (ASE_AdMob.AdMobEvent)ASE_Tools.GetDataEvent(sData);
        switch(eEvent)
        {
            case ASE_AdMob.AdMobEvent.AD_DID_RECEIVED_AD:
                break;

            case ASE_AdMob.AdMobEvent.AD_FAILED_TO_RECEIVED_AD:
                break;

            case ASE_AdMob.AdMobEvent.INTERSTITIAL_DID_RECEIVED_AD:
                break;

            case ASE_AdMob.AdMobEvent.INTERSTITIAL_FAILED_TO_RECEIVED_AD:
                break;
        }
    }
}
