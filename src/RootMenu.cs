/*
 * Runs the main menu scene. Start hides the interface and waits for save data, then builds one car
 * instance per car, prepares the six animated title pieces, and launches Starter, which fades in
 * and plays the opening sequence. Menus in m_MenuArray and camera poses in m_carCamPosArray share
 * the same indices; m_nCurrentFocus holds the focused menu index, -1 for the world map and -2
 * before any menu. Button handlers call StartTransition, whose Transition coroutine fades and
 * slides menus and eases the stored camera pose. Several coroutines write that stored pose
 * (m_v3CarCameraPos, m_qCarCameraRot), and LateUpdate copies it to the car camera each frame.
 */
using UnityEngine;
using System.Collections;

public class RootMenu : MonoBehaviour
{
	/// <summary>
	/// Read-only access to m_nCurrentFocus; Transition changes the value only when it finishes.
	/// </summary>
	public int nCurrentFocus
	{
		get { return m_nCurrentFocus; }
	}
	
	/// <summary>
	/// Index 0 is the menu that Starter shows first and Transition treats as the title menu; index
	/// 4 holds the volume sliders refreshed after a reinit; the handlers move to indices 1 to 5.
	/// </summary>
	public Menu[] m_MenuArray;
	
	// -----
	public MoneyBar m_MoneyBar;
	public StarBar m_StarBar;
	public PlayerTitleBar m_PlayerTitleBar;
	
	// -----
	public GameObject m_bkgObj;
	public GameObject m_decorObj;
	
	/// <summary>
	/// Seconds taken by each eased phase in Transition, IntroCarCamera and ChangeCarCameraInGarage;
	/// each step divides Time.deltaTime by it, so it must be above zero.
	/// </summary>
	public float m_fTransitionDuration = 1.0f;
	
	private GameContext m_context;
	
	/// <summary>
	/// Starts at 0; holds -1 while the world map is focused and -2 after the fast-track start, and
	/// any value of 0 or more indexes m_MenuArray.
	/// </summary>
	private int m_nCurrentFocus;
	/// <summary>
	/// True from the start of Transition to its last step; IsTransitionning reads it so button
	/// handlers ignore clicks during a transition.
	/// </summary>
	private bool m_bTransitionning;
	 
	/// <summary>
	/// Update clears it every frame; if it is set before LateUpdate in the same frame, the camera
	/// drag is blocked for that frame.
	/// </summary>
	public bool m_bMovingSlider;
	
	// -----
	public BottomBar m_BottomBar;
	public BuyPopup m_BuyPopup;
	public RecordsPopup m_RecordPopup; 
		
	public Transform m_CarLocation;
	
	// -----
	public Transform m_Bumper;
	/// <summary>
	/// The six title pieces, indexed by BumperElements values and filled in Start.
	/// </summary>
	Transform[] m_bumperElementArray;
	/// <summary>
	/// World position of the title block captured in Start; every hidden or shown position is this
	/// value plus a multiple of m_v3BumperHidePos.
	/// </summary>
	Vector3 m_v3BumperVisiblePos;
	public float bumperAngle = 4.0f;
	
	/// <summary>
	/// Offset to the fully hidden position; at half a transition the title block sits at visible +
	/// (0, 25, 5).
	/// </summary>
	Vector3 m_v3BumperHidePos = new Vector3(0.0f, 50.0f, 10.0f);
	
	/// <summary>
	/// Once true, BumperAnimation skips its motion, sounds and pauses and snaps each piece into
	/// place; Transition and the fast-track start set it, and the shown code never clears it.
	/// </summary>
	bool m_bBumperTransitionAborted;
	
	// -----
	public PackedSprite m_Fader;
	/// <summary>
	/// True while FadeIn or FadeOut is running.
	/// </summary>
	public bool m_bIsFading;
	
	// -----
	public GameObject[] m_PlayerCars;
	
	public GameObject[] m_goPartnerLogoArray;
	
	// -----
	public Transform m_Socle;
	public Transform m_decorTr;
	public Transform m_ExtraRot;
	
	// -----
	public Transform iPhoneQuit;

	// -----
	FPS m_fps;
	
	bool m_bIsInitDone;
	
	// -----
	Vector3 m_v3CarCameraPos = Vector3.zero;
	Quaternion m_qCarCameraRot = Quaternion.identity;
	
	/// <summary>
	/// Screen position where the current drag started; Vector3.zero means no drag is in progress.
	/// </summary>
	Vector3 m_v3UserFirstTouchPos = Vector3.zero;
	/// <summary>
	/// Current drag offset in pixels; after release it decays toward zero.
	/// </summary>
	Vector3 m_v3UserTouchDeltaPos = Vector3.zero;
	
	public Camera m_carCamera;
	public Transform m_carCameraTr;
	public Transform[] m_carCamPosArray;
	
	/// <summary>
	/// Camera position before the intro; IntroCarCamera eases from here to the first entry of
	/// m_carCamPosArray.
	/// </summary>
	Vector3 m_v3StartCamPos = new Vector3(0.0f, 5.0f, -50.0f);
	
	public Camera m_guiCamera;
	public Transform m_optionLeftMenuTr;
	
	public Transform m_playerPanelTr;
	// -----
    public SpriteText m_playerNameText;
    public SpriteText m_playerPointsText;
    public SpriteText m_playerStarCountText;

	// -----
	FF_FlyingCar m_flyingCar;
	
	/// <summary>
	/// Brake light id saved by the HEART_BRAKELIGHTS cheat so that a second use can restore it.
	/// </summary>
	int m_nLastBrakeLights;
	
	// -----
    public SpriteText m_versionText;
	
	// -----
	WorldMap m_worldmap;
	
	// -----
	public GameObject[] m_iOSDisableObjArray;
	
	// -----
	public Light m_carPointLight;
	
	float fPrevX;
	
	// ---------------------------------------------------
	IEnumerator Start()
	{
		// The fader is made opaque black at once, so nothing shows until Starter calls FadeIn.
		if(m_Fader != null)
		{
			m_Fader.renderer.enabled = true;
			m_Fader.SetColor(Color.black);
		}
		
		// The partner logos stay only in LIMITED_VERSION.
		if(!GameContext.LIMITED_VERSION && m_goPartnerLogoArray != null)
		{
			foreach(GameObject go in m_goPartnerLogoArray)
				Destroy(go);
		}
		
		m_context = GameSingleton.Instance.context;
		
		// The shader swaps below run between InitDictionary and the DestroyDictionary call near
		// the end of Start.
		MaterialModifier.InitDictionary();
		
		if(m_Bumper != null)
		{
			// The count matches the six BumperElements cases; each piece starts hidden until
			// BumperAnimation reveals it.
			int nBumperElementCount = 6;
			m_bumperElementArray = new Transform[nBumperElementCount];
	
			Transform childTr = null;
			
			for(int i=0; i<nBumperElementCount; i++)
			{
				switch((BumperElements)i)
				{
					case BumperElements.FIRE:
						childTr = m_Bumper.Find("BumperFire");
						break;
					case BumperElements.FORGET:
						childTr = m_Bumper.Find("BumperForget");
						break;
					case BumperElements.AND:
						childTr = m_Bumper.Find("BumperAnd");
						break;
					case BumperElements.TITLE_ON:
						childTr = m_Bumper.Find("BumperFireForgetOn");
						break;
					case BumperElements.SUB_OFF:
						childTr = m_Bumper.Find("BumperSubtitle");
						break;
					case BumperElements.SUB_ON:
						childTr = m_Bumper.Find("BumperSubtitleOn");
						break;
					default:
						Debug.LogError("Child Bumber Element Not Found !!! Elem " + i);
						break;
				}
				
				childTr.renderer.enabled = false;
				m_bumperElementArray[i] = childTr;
			}
		}
		
		if(m_versionText != null)
		{
		    // The version text is filled in but hidden; the VERSION cheat toggles it.
		    m_versionText.Text = GameContext.VERSION;
            m_versionText.gameObject.active = false;
		}
		
		// May be null; every later use of m_worldmap checks for null first.
		m_worldmap = (WorldMap)FindObjectOfType(typeof(WorldMap));
		
		if(GameContext.LOW_PLATFORM && m_iOSDisableObjArray != null)
		{
			foreach(GameObject obj in m_iOSDisableObjArray)
			{
				obj.SetActiveRecursively(false);
			}
		}
		
		if(GameContext.MOBILE_VERSION && m_carPointLight != null)
		{
			m_carPointLight.intensity = 2.0f;
		}
		
		// --- FFSM ---
		if(m_carCamera != null)
		{
			// The camera begins at m_v3StartCamPos with no rotation, which is the pose that
			// IntroCarCamera eases away from.
			m_carCameraTr = m_carCamera.transform;
			
			m_v3CarCameraPos = m_v3StartCamPos;
			m_qCarCameraRot = Quaternion.identity;
		}
		
		// --- UI ---  hide all UI at start
		// money bar
		if(m_MoneyBar != null)
			m_MoneyBar.gameObject.SetActiveRecursively(false);
		
		if(m_StarBar != null)
			m_StarBar.gameObject.SetActiveRecursively(false);
		
		if(m_PlayerTitleBar != null)
			m_PlayerTitleBar.gameObject.SetActiveRecursively(false);
		
		// ---
		while(!m_context.IsSaveDataLoaded())
		{
			// Polls once per frame. Everything below reads save data (player name, selected car,
			// unlock state), and m_bIsInitDone stays false until the end, so Update does nothing
			// in the meantime.
			yield return new WaitForEndOfFrame();
		}
		
		// ---
		UpdatePlayerInfos();
				
		// FPS
		if(GameContext.SHOW_FPS)
			m_fps = gameObject.AddComponent<FPS>();  
		
		if(GameContext.MOBILE_VERSION && iPhoneQuit != null)
		{
			iPhoneQuit.gameObject.SetActiveRecursively(false);
		}
		
		// ---
		Time.timeScale = 1.0f;
		
		// ---
		AssetHolder ah = AssetHolder.get();
		
		int nCarCount = ah.GetCarCount();
		int nCurrentCar = m_context.selectedCar;
		
		// Every car is created up front under m_CarLocation and kept; changing car later only
		// switches which instance is active.
		m_PlayerCars = new GameObject[nCarCount];
		
		for(int i=0; i<nCarCount; i++)
		{
			m_PlayerCars[i] = GameContext.Instantiate(AssetHolder.get().GetMenu_Car(i), m_CarLocation.position, m_CarLocation.rotation) as GameObject;
			m_PlayerCars[i].transform.parent = m_CarLocation;
			
			// Locked cars get a WireFrame component on each mesh renderer.
			if(!m_context.IsCarUnlocked(i))
			{
				MeshRenderer[] allRenderer = m_PlayerCars[i].GetComponentsInChildren<MeshRenderer>();
					
				foreach(MeshRenderer rd in allRenderer)
					rd.gameObject.AddComponent<WireFrame>();
			}
			
			lwCar_Custom custom = m_PlayerCars[i].GetComponent<lwCar_Custom>();
			if(custom != null)
			{
				// On LOW_PLATFORM the car materials are first passed to ReplaceMaterialShader with
				// two shaders found by name, before the car custom is applied.
				if(GameContext.LOW_PLATFORM)
				{
					Shader shaderShadow = Shader.Find("CrazyCars/Shadow");
					Shader shaderParticleMultiply = Shader.Find("Mobile/Particles/Multiply");
					MaterialModifier.ReplaceMaterialShader(m_PlayerCars[i].transform, shaderShadow, shaderParticleMultiply);
				}
					
				custom.UpdateMaterials(null);
				custom.UpdateCustom();
			}
			
			// Car lights are switched off on the listed platforms.
			if(GameContext.LOW_PLATFORM || GameContext.IPAD3_PLATFORM || GameContext.ANDROID_VERSION)
			{
				Light[] lightArray = m_PlayerCars[i].GetComponentsInChildren<Light>();
					
				foreach(Light light in lightArray)
					light.enabled = false;				
			}
			
			// Only the selected car supplies m_flyingCar, so a later car change does not update
			// it.
			if(nCurrentCar != i)
			{
				m_PlayerCars[i].SetActiveRecursively(false);
			}
			else
			{
				m_flyingCar = m_PlayerCars[i].GetComponent<FF_FlyingCar>();
			}
		}
		
		// ---
		m_context.m_cheatCodes.AddCheatCodeCbk(OnCheatCode);
		
		// preparing for animation
		m_v3BumperVisiblePos = m_Bumper.position;
		
		// ---
		if(m_decorTr != null)
		{
			// Decor materials using Specular or Diffuse, and Bumped Diffuse on LOW_PLATFORM, are
			// passed to ReplaceMaterialShader with the iPhone/Diffuse shader, and the decor is
			// then passed to OptimiseMaterialShader with that shader and Mobile/Diffuse.
			Shader iPhoneDefault = Shader.Find("iPhone/Diffuse");
			Shader specular = Shader.Find("Specular");
			Shader mobileDiffuse = Shader.Find("Mobile/Diffuse");
			Shader diffuse = Shader.Find("Diffuse");
			Shader bumpedDiffuse = Shader.Find("Bumped Diffuse");
			
			MaterialModifier.ReplaceMaterialShader(m_decorTr, specular, iPhoneDefault);
			MaterialModifier.ReplaceMaterialShader(m_decorTr, diffuse, iPhoneDefault);
			
			if(GameContext.LOW_PLATFORM)
				MaterialModifier.ReplaceMaterialShader(m_decorTr, bumpedDiffuse, iPhoneDefault);
			
			MaterialModifier.OptimiseMaterialShader(m_decorTr, iPhoneDefault, mobileDiffuse, Color.white);
        }
		
		// --- Journalist ---
		if(GameContext.JOURNALIST_VERSION)
		{
			// EZ placement
			GameObject rootGo = new GameObject("JournalistGo");
			// Placed under the buy popup's parent and anchored to the bottom center of the screen;
			// the name "JournalistGo" lets Transition find the object and show it only on menu 0.
			rootGo.transform.parent = m_BuyPopup.transform.parent;
			rootGo.transform.localPosition = Vector3.zero;
			
			EZScreenPlacement screenPl = rootGo.AddComponent<EZScreenPlacement>();
			screenPl.RenderCamera = rootGo.transform.parent.GetComponent<Camera>();
			screenPl.relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.SCREEN_BOTTOM;
			screenPl.relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.SCREEN_CENTER;
			screenPl.SetCamera();
			
			GameObject goTextSprite = new GameObject("JournalistText");
			goTextSprite.layer = LayerMask.NameToLayer("GUI");
			goTextSprite.transform.parent = rootGo.transform;
			goTextSprite.transform.localPosition = Vector3.forward * 10.0f + Vector3.up * 10.0f;
			
			SpriteText textSprite = goTextSprite.AddComponent<SpriteText>();
			textSprite.Text = "Version non-distribuable. Pour evaluation uniquement.";
			textSprite.Anchor = SpriteText.Anchor_Pos.Lower_Center;
			textSprite.SetCharacterSize(25f);
		}
		
		// Releases the dictionary created by InitDictionary; the material swaps that use it are
		// done by this point.
		MaterialModifier.DestroyDictionary();
		
		// --- / FFSM ---
		StartCoroutine(Starter());
		
		// Starter runs up to its first yield before this line; after it Update starts processing
		// input.
		m_bIsInitDone = true;
	}
	
	// --------------------------------------
	void OnDestroy()
	{
		// Unregisters the callback added in Start.
		m_context.m_cheatCodes.RemoveCheatCodeCbk(OnCheatCode);
	}
	
	/// <summary>
	/// Most cases are toggles, so a second use restores the state. MENU_BKG destroys the decor on
	/// its first use, and SHOW_FPS only adds a counter and never removes it.
	/// </summary>
	void OnCheatCode(int nCode)
	{
		switch((CheatCodeType)nCode)
		{
			case CheatCodeType.UNLOCK_ALL:
				
				m_context.m_bUnlockCheat = !m_context.m_bUnlockCheat;
				
				// update buttons label
				m_BottomBar.UpdateButtons();
				
				break;
			
			case CheatCodeType.HEART_BRAKELIGHTS:
				// Toggles between brake light id 5 and the saved id; for example 2 becomes 5, and
				// the next use restores 2. If the id is already 5 on the first use, the saved
				// value is still its default of 0.
				if(m_context.GetCurrentCarBrakeLightsId() != 5)
				{
					m_nLastBrakeLights = m_context.GetCurrentCarBrakeLightsId();
					m_context.SetCurrentCarBrakeLightsId(5);
				}
				else
				{
					m_context.SetCurrentCarBrakeLightsId(m_nLastBrakeLights);
				}
				
				// Applies the new brake lights to the selected car at once.
				m_PlayerCars[m_context.selectedCar].GetComponent<lwCar_Custom>().UpdateCustom();
				
				break;
			
			case CheatCodeType.MENU_BKG:
				if(m_bkgObj != null && m_decorObj != null)
				{
					// Both objects are toggled and the camera clears only depth while the
					// background is active. The decor is then destroyed and nulled, so later
					// MENU_BKG, MENU_LIGHT0, MENU_LIGHT1 and MENU_CAR codes find no decor and do
					// nothing.
					m_bkgObj.SetActiveRecursively(!m_bkgObj.active);
					m_decorObj.SetActiveRecursively(!m_decorObj.active);
					
					m_carCamera.clearFlags = m_bkgObj.active ? CameraClearFlags.Depth : CameraClearFlags.Skybox;
					
					Destroy(m_decorObj);
					m_decorObj = null;
				}
				
				break;
			
			case CheatCodeType.MENU_LIGHT0:
				if(m_decorObj != null)
				{
					Transform trLight = m_decorObj.transform.Find("Lights/Light");
					if(trLight != null)
					{
						trLight.gameObject.active = !trLight.gameObject.active;
					}
				}
				
				break;
			
			case CheatCodeType.MENU_LIGHT1:
				if(m_decorObj != null)
				{
					Transform trLight = m_decorObj.transform.Find("Lights/WorldMapLight");
					if(trLight != null)
					{
						trLight.gameObject.active = !trLight.gameObject.active;
					}
				}
				
				break;
			
			// This case also needs m_decorObj to be present, even though it only toggles the
			// selected car.
			case CheatCodeType.MENU_CAR:
				if(m_decorObj != null)
				{
					GameObject goCar = m_PlayerCars[m_context.selectedCar];
					if(goCar != null)
					{
						goCar.SetActiveRecursively(!goCar.active);
					}
				}
				
				break;
		
			case CheatCodeType.MENU_FOG:
				if(m_iOSDisableObjArray != null)
				{
					foreach(GameObject obj in m_iOSDisableObjArray)
					{
						obj.SetActiveRecursively(!obj.active);
					}
				}
				
				break;
			
			case CheatCodeType.VERSION:
				if(m_versionText != null)
				{
				    m_versionText.gameObject.active = !m_versionText.gameObject.active;
			    }
				
				break;
			
			case CheatCodeType.SHOW_FPS:
				// Adds a counter only when the build allows it and none exists yet.
				if(m_fps == null && GameContext.SHOW_FPS)					
					m_fps = gameObject.AddComponent<FPS>();    
				
				break;
						
			default:
				break;
		}
	}
	
	// ------------------------------------
	void OnPlayerNameValidated()
	{
		// Called by the popup that ChoosePlayerName opens. An empty name leaves the name
		// unvalidated, and the sound plays in both cases.
		string sPlayerName = PlayerNameTextField.GetInstance().m_textField.text;
		
		if(!string.IsNullOrEmpty(sPlayerName))
		{
			m_context.ValidatePlayerName();
			m_context.SetPlayerName(sPlayerName);

			UpdatePlayerInfos();
		}
		
		m_context.PlayOneShotSFX(SFX.Validate);
	}

	// ------------------------------------
	IEnumerator Starter()
	{
		// Only the first menu start of the session puts the title block at its visible position
		// here.
		if(m_context.m_bIsFirstStartMenu)
		{
			m_context.m_bIsFirstStartMenu = false;
			m_Bumper.position = m_v3BumperVisiblePos;
		}
		
		// Waits one frame before reading the GUI camera.
		yield return null;
		
		float fRadiusFactor = 1.0f;
		
		if(m_guiCamera != null)
		{
			// Scales layout to the screen shape: a 4:3 camera gives 1.333 × 0.75 = 1.0, and a 16:9
			// camera with full height gives 1.778 × 0.75 ≈ 1.333, so x grows by a third.
			fRadiusFactor = (m_guiCamera.aspect * 0.75f) * m_guiCamera.rect.height;
		}
		
		Vector3 v3NewPos = transform.localPosition;
		v3NewPos.x *= fRadiusFactor;
		transform.localPosition = v3NewPos;
		
		if(m_optionLeftMenuTr != null)
		{
			v3NewPos = m_optionLeftMenuTr.localPosition;
			v3NewPos.z *= fRadiusFactor;
			
			// The mobile build also lowers the left options menu by 0.3.
			if(GameContext.MOBILE_VERSION)
				v3NewPos.y -= 0.3f;
			
			m_optionLeftMenuTr.localPosition = v3NewPos;
		}
		
		// --
		int nMenuCount = m_MenuArray.Length;
		
		for(int i=0; i<nMenuCount; i++)
		{
			// On the default start only menu 0 is visible and active; on the fast-track start
			// every menu starts hidden. Every menu is placed 5 units right, which is the
			// off-screen end of the slide that Transition eases.
			bool bActiveMenu = m_context.m_bGetToCorrectRaceMenu ? false : (i==0);
			
			Menu menu = m_MenuArray[i];		
			menu.InitDelegate(this);
			menu.SetAlpha(bActiveMenu ? 1.0f : 0.0f);
			menu.ToggleControlState(bActiveMenu);
			menu.ApplyCommonEffects();
			
			menu.transform.localPosition = Vector3.right * 5.0f;
		}
		
		// ?? PUB POPUP ??
		if(GameContext.IsFreemiumActivated())
		{
			// When the freemium mode is on and the save flag bValidateName is set, this waits 2 s,
			// opens the popup, waits for it to close and then calls OpenAdMob.
			while(!m_context.IsSaveDataLoaded())
				yield return null;
			
			if(m_context.GetSaveGame().playerData.bValidateName) // first opening
			{
				yield return new WaitForSeconds(2.0f);
				
				Freemium.OpenPopup();
				
				while(Freemium.IsPopupOpened())
					yield return null;
				
				Freemium.OpenAdMob();
			}
		}
		
		
		// --- fast track to play
		if(m_context.m_bGetToCorrectRaceMenu)
		{
			if(GameContext.IsFreemiumActivated())
			{
				Freemium.HideMenuButton();
			}
			
			// set transition pos and target pos
			m_v3CarCameraPos = m_carCamPosArray[0].localPosition;
			m_qCarCameraRot = m_carCamPosArray[0].localRotation;
			
			// bumper
			m_Bumper.position = m_v3BumperVisiblePos + m_v3BumperHidePos;
			
			// player panel
			m_playerPanelTr.localPosition = Vector3.right * -25.0f;
			
			// menu
			m_MenuArray[0].transform.localPosition = Vector3.right * 5.0f;
			
			// --- change menu states ---
			m_nCurrentFocus = -2;			
			
			// After the fade, a transition to -1 starts. For modes other than FreeRun and Multi, a
			// transition to menu 0 starts in the same frame. Both run their menu phase in step,
			// and the -1 transition adds a final field-of-view phase, so it finishes last and
			// leaves m_nCurrentFocus at -1.
			yield return StartCoroutine(FadeIn(1.0f, Color.black));
			
			int nMenu = -1;
			
			StartTransition(nMenu);
			
			if(m_context.raceMode != RaceMode.FreeRun && m_context.raceMode != RaceMode.Multi)
			{
				int nNumMenu = 0;
				StartTransition(nNumMenu);
			}
			
			m_context.m_bGetToCorrectRaceMenu = false;
			
			// With the flag set, BumperAnimation snaps the title into place silently instead of
			// playing it.
			m_bBumperTransitionAborted = true;
			
			yield return StartCoroutine(BumperAnimation());
		}
		// --- Default start sequence
		else
		{
			int nNumMenu = 0; // 0 on commence par le menu Play.
			// Default path: menu 0 slides in first, and the fade, intro camera, title animation,
			// name entry and rate popup then run in that order.
			StartTransition(nNumMenu);
			
			
			bool bIsPlayerNameNotValidated = !m_context.IsPlayerNameValidated();
			
			// Popup "Please rate us"
			bool bShowRatePopup = m_context.m_bShowRatePopup && GameContext.IPHONE_VERSION && !GameContext.IPHONE4_PLATFORM;
			
			// The buttons of menu 0 stay disabled while a name entry or rate popup is still to
			// come; the block at the end of this path enables them again.
			if(bIsPlayerNameNotValidated || bShowRatePopup)
			{
				foreach(UIButton btn in m_MenuArray[0].m_ButtonArray)
				{
					btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
				}
			}
			
			yield return StartCoroutine(FadeIn(1.0f, Color.black));
			
			// --
			StartCoroutine("IntroCarCamera", m_v3StartCamPos);
			
			yield return StartCoroutine(BumperAnimation());
			
			// choose player name
			if(bIsPlayerNameNotValidated)
			{
				yield return new WaitForSeconds(1.0f);
				
				yield return StartCoroutine(ChoosePlayerName());
			}
			
			// finally, we award the player with a happy 5 stars
			if(bShowRatePopup)
			{
				yield return StartCoroutine(m_BuyPopup.ShowRate());
				
				if(m_BuyPopup.m_bResponse)
				{
					// The iPad id is used unless the platform is IPHONE_PLATFORM, and
					// FREEMIUM_VERSION overrides both; the store page opens only if the player
					// agreed.
					string sAppId;
					if(GameContext.IPHONE_PLATFORM)
						sAppId = GameContext.IPHONE_APPID;
					else
						sAppId = GameContext.IPAD_APPID;
					
					if(GameContext.FREEMIUM_VERSION)
						sAppId = GameContext.FREEMIUM_APPID;
					
					TallariaSDKBinding.OpenAppStorePage(sAppId);
				}
				
				// The rate popup is offered only once.
				m_context.m_bShowRatePopup = false;
			}
			
			if(bIsPlayerNameNotValidated || bShowRatePopup)
			{
				foreach(UIButton btn in m_MenuArray[0].m_ButtonArray)
				{
					btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				}
			}
			
			if(GameContext.IsFreemiumActivated())
			{
				Freemium.OpenAdMob();
			}
		}
	}
	
	// ---------------------------------------------------	
	public IEnumerator FadeIn(float duration, Color fadeColor)
	{
		// Uses real time, so the fade ignores Time.timeScale. Alpha is set before the elapsed time
		// is updated: with duration 1, the first frame is fully opaque and at 0.25 s the alpha is
		// 0.75. It ends fully clear with the fader renderer off, and with no fader it returns at
		// once.
		if(m_Fader != null)
		{
			m_bIsFading = true;
			m_Fader.renderer.enabled = true;
			m_Fader.SetColor(fadeColor);
			
			float fStartTime = Time.realtimeSinceStartup;
			float fTimeAccu = 0.0f;
			
			while(fTimeAccu < duration)
			{
				m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, 1.0f - fTimeAccu / duration));
				
				fTimeAccu = Time.realtimeSinceStartup - fStartTime;
				
				yield return null;
			}
			
			m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, 0.0f));
			m_Fader.renderer.enabled = false;
			m_bIsFading = false;
			
			yield return null;
		}
	}
	
	// ---------------------------------------
	public IEnumerator FadeOut(float duration, Color fadeColor)
	{
		// The opposite of FadeIn: alpha rises from 0 to 1 and the fader stays enabled and opaque,
		// so the screen remains covered until the next scene loads.
		m_bIsFading = true;
		m_Fader.renderer.enabled = true;
		m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, 0.0f));
		
		float fStartTime = Time.realtimeSinceStartup;
		float fTimeAccu = 0.0f;
		
		while(fTimeAccu < duration)
		{
			m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, fTimeAccu / duration));
			
			fTimeAccu = Time.realtimeSinceStartup - fStartTime;
			
			yield return null;
		}
		
		m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, 1.0f));
		
		m_bIsFading = false;
		
		yield return null;
	}
	
	// ---------------------------------------------------	
	void Update()
	{
		// Nothing runs until Start has finished.
		if(!m_bIsInitDone) return;
		
		m_bMovingSlider = false;
		
		if(GameContext.MOBILE_VERSION)
		{
			// On mobile the keyboard is opened when the context asks for it and is updated every
			// frame.
			if(m_context.IsMobileKeyboardTriggered())
			{
				m_context.OpenMobileKeyboard();
			}
			
			m_context.UpdateMobileKeyboard();
		}
		
		// --
		m_context.BackAndroidButton(this, null);
		
		// ---
		if(Input.GetButtonDown("Back") && !IsTransitionning())
		{
			// Back is handled in this priority order: leave the world map, confirm the controls
			// popup, cancel the buy popup, and otherwise press the back buttons.
			if(m_nCurrentFocus == -1 && m_worldmap != null)
			{
				m_worldmap.ReturnToMenuSolo();
			}
			else if(FF_ControlsPopup.IsPopupOpened())
			{
				FF_ControlsPopup.GetInstance().OnValidation();
			}
			else if(m_BuyPopup != null && m_BuyPopup.IsPopupOpened)
			{
				m_BuyPopup.Cancel(null);
			}
			else
			{
				// Look for a button in all menus to force goto the previous menu
				for(int i=0; i<m_MenuArray.Length; i++)
				{
					// Every visible button whose name contains "Back", in any menu, gets a made-up
					// pointer event whose evt equals the button's whenToInvoke, so OnInput handles
					// it as a real press. The renderer check skips the buttons of hidden menus.
					UIButton[] buttons = m_MenuArray[i].m_ButtonArray;
					foreach(UIButton btn in buttons)
					{
						if(btn.name.Contains("Back") && btn.renderer.enabled)
						{
							POINTER_INFO info = new POINTER_INFO();
							info.evt = btn.whenToInvoke;

							btn.OnInput(ref info);
						}
					}
				}
			}
		}
		
		if(GameContext.SHOW_FPS)
		{
			// Shows the smoothed frame rate with two decimals on the first button of menu 0 and
			// keeps that button active.
			int nMenu = 0;
			m_MenuArray[nMenu].m_ButtonArray[0].Text = m_fps.smoothFps.ToString("f2");
			m_MenuArray[nMenu].m_ButtonArray[0].gameObject.SetActiveRecursively(true);
		}
	}
	
	
	void LateUpdate()
	{
		// Writing the stored pose every frame overrides any other change made to the camera during
		// the frame. The drag offset is applied afterwards, so it lasts only until the next
		// LateUpdate resets the pose.
		if(m_carCameraTr != null)
		{
			m_carCameraTr.localPosition = m_v3CarCameraPos;
			m_carCameraTr.localRotation = m_qCarCameraRot;
			
			// --
			UpdateCarRotationByUSer();
		}
	}
	
	void UpdateCarRotationByUSer()
	{
		// Dragging is allowed only away from the world map, outside transitions, and when no
		// slider is moving.
		bool bIsUserControledCam = ((m_nCurrentFocus != -1) && !m_bTransitionning) && !m_bMovingSlider;
		
		// START TOUCH DOWN
		if(Input.GetMouseButtonDown(0) && bIsUserControledCam)
		{
			m_v3UserFirstTouchPos = Input.mousePosition;
		}
		// KEEP TOUCH DOWN
		else if(Input.GetMouseButton(0) && bIsUserControledCam)
		{
			// A drag offset is computed only after a press has recorded a start position.
			if(m_v3UserFirstTouchPos != Vector3.zero) // touch down + move
			{
				m_v3UserTouchDeltaPos = Input.mousePosition - m_v3UserFirstTouchPos;
			}
		}
		// TOUCH UP
		else
		{
			m_v3UserFirstTouchPos = Vector3.zero;
			
			// After release the offset decays by Time.deltaTime × 10 per frame; at 60 fps about
			// 83% remains each frame, and it snaps to zero once its squared length drops below
			// 0.1.
			m_v3UserTouchDeltaPos = Vector3.Lerp(m_v3UserTouchDeltaPos, Vector3.zero, Time.deltaTime * 10.0f);
			
			if(m_v3UserTouchDeltaPos.sqrMagnitude < 0.1f)
				m_v3UserTouchDeltaPos = Vector3.zero;
		}
			
		// UPDATING POSITION
		if(m_v3UserTouchDeltaPos != Vector3.zero)
        {
			// The look target is 5 units in front of the stored pose along the camera's current
			// forward, so the camera orbits that point as it is dragged.
			Vector3 v3Dir = m_carCameraTr.forward * 5.0f;
			Vector3 v3TargetPos = m_v3CarCameraPos + v3Dir;
			
			Vector3 v3FinalPos = Vector3.zero;
			// A drag across the full screen moves the camera 2 units the other way; for example,
			// 480 px to the right on a 960 px wide screen gives 1 unit to the left.
			v3FinalPos += m_carCameraTr.right * (-2.0f * (m_v3UserTouchDeltaPos.x / Screen.width));
			v3FinalPos += m_carCameraTr.up * (-2.0f * (m_v3UserTouchDeltaPos.y / Screen.height));
			 
			Vector3 v3CamPos = m_v3CarCameraPos + v3FinalPos;
				
			// Keeps the dragged camera at local y of 0.2 or more.
			if(v3CamPos.y < 0.2f)
				v3CamPos.y = 0.2f;
			
			m_carCameraTr.localPosition = v3CamPos;
              	   	
			// LookAt
            m_carCameraTr.LookAt(v3TargetPos, Vector3.up);            
        }
	}
	
	// ---------------------------------------------------	
	public void StartTransition(int nTransitionningTo)
	{
		// CameraTurnAroundCar is stopped on every transition and restarted only for menu 0, by
		// name so that this stop works. A target of -1 also eases the camera toward the last pose,
		// because Transition does not move the camera for negative targets.
		StartCoroutine(Transition(nTransitionningTo));
		
		StopCoroutine("CameraTurnAroundCar");
		
		if(nTransitionningTo == 0)
			StartCoroutine("CameraTurnAroundCar");
		
		if(nTransitionningTo == -1)
			StartChangeCarCameraToMap();
	}
	
	// ---------------------------------------------------	
	protected IEnumerator Transition(int nTransitionningTo)
	{
		// Going from menu 0 back to 0 is allowed; any other transition to the current focus only
		// logs an error and still runs.
		if(nTransitionningTo == m_nCurrentFocus && m_nCurrentFocus != 0)
			Debug.LogError("trying to transition from " + m_nCurrentFocus + " to " + nTransitionningTo);
		
		// Stops the intro so it no longer writes the stored camera pose while this transition
		// eases it.
		StopCoroutine("IntroCarCamera");
		
		m_bTransitionning = true;		
		float fTransitionRatio = 0.0f;
		
		// check if it's a transition to worldmap, and worldmap exists
		bool bIsTransitionedToWorldmap = ((nTransitionningTo != m_nCurrentFocus) && nTransitionningTo == -1);
		
		// The world map is hidden for every transition except one that goes into it.
		if(m_worldmap != null && !bIsTransitionedToWorldmap)
		{
			m_worldmap.SetWorldMapEnabled(false);
		}
		
		// journalist version
		if(GameContext.JOURNALIST_VERSION && nTransitionningTo != m_nCurrentFocus)
		{
			// The text is shown only when the target is menu 0.
			GameObject go = GameObject.Find("JournalistGo");
			bool bShow = (nTransitionningTo == 0);
			lwUtils.SetRendererRecursively(go.transform, bShow);
		}
		
		// transition désenfumeuse ^^        
        if(nTransitionningTo != m_nCurrentFocus && m_nCurrentFocus == -1)
        {
            // When leaving the world map, the field of view first widens from 15 to 35 over one
            // duration, before the menus move.
            while (fTransitionRatio < 1.0f)
            {
                fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / m_fTransitionDuration);
                                
                // Ease in and out: ratios 0, 0.25, 0.5 and 1 give 0, about 0.146, 0.5 and 1.
                float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;

            	if(m_carCamera != null)
				{
					m_carCamera.fov = Mathf.Lerp(15.0f,35.0f,fLerpParam);
				}

				yield return null;
            }
            
            // SHOW PUB
            if(GameContext.IsFreemiumActivated())
            {
                Freemium.ShowMenuButton();
            }
        }
        
		fTransitionRatio = 0.0f;
		Vector3 v3StartPosition = m_v3CarCameraPos;
		Quaternion qStartRotation = m_qCarCameraRot;
		// Negative targets have no pose, so the camera is not moved in this loop for them.
		Transform endTr = (nTransitionningTo >= 0) ? m_carCamPosArray[nTransitionningTo] : null;
		
		while(fTransitionRatio < 1.0f)
		{
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / m_fTransitionDuration);
			
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;  
            float fInvLerpParam = 1.0f - fLerpParam;
			
            // The old menu fades out and slides from 0 to 5 units right while the new one fades in
            // from 5 to 0; halfway through, both are at alpha 0.5 and 2.5 units.
            if(m_nCurrentFocus >= 0)
            	m_MenuArray[m_nCurrentFocus].SetAlpha(fInvLerpParam);
			
			if(nTransitionningTo >= 0)
				m_MenuArray[nTransitionningTo].SetAlpha(fLerpParam);
			
			// transition du menu en cours
			if(m_nCurrentFocus >= 0)
				m_MenuArray[m_nCurrentFocus].transform.localPosition = Vector3.right * (fLerpParam * 5.0f);
			
			// transition du menu vers lequel on va
			if(nTransitionningTo >= 0)
				m_MenuArray[nTransitionningTo].transform.localPosition = Vector3.right * (fInvLerpParam * 5.0f);
			
			// player panel
			if(m_playerPanelTr != null)
			{
				// The player panel slides in from -25 when entering menu 0 and slides out to -25
				// when leaving it.
				if(nTransitionningTo == 0)
				{
					m_playerPanelTr.localPosition = Vector3.right * (fInvLerpParam * -25.0f);
				}
				else if(m_nCurrentFocus == 0 && m_nCurrentFocus != nTransitionningTo)
				{
					m_playerPanelTr.localPosition = Vector3.right * (fLerpParam * -25.0f);
				}
			}
			
			// Eases from the pose captured when this transition began to the target pose.
			if(m_nCurrentFocus != nTransitionningTo && endTr != null)
			{
				m_v3CarCameraPos = Vector3.Lerp(v3StartPosition, endTr.localPosition, fLerpParam);
				m_qCarCameraRot = Quaternion.Lerp(qStartRotation, endTr.localRotation, fLerpParam);
			}
			
			// car emerge/submerge
			if(m_flyingCar != null)
			{
				// The flying car is told every frame to fly only while the target is menu 3.
				if(nTransitionningTo == 3)
					m_flyingCar.StartFlying();
				else
					m_flyingCar.StopFlying();
			}
			
			// bumper animation
			if(m_Bumper != null && nTransitionningTo != m_nCurrentFocus)
			{
				// The title block slides in when entering menu 0 and out when leaving it; the
				// abort flag then makes any running BumperAnimation finish at once.
				if(nTransitionningTo == 0)
				{
					m_Bumper.position = m_v3BumperVisiblePos + m_v3BumperHidePos * fInvLerpParam;
				}
				else if(m_nCurrentFocus == 0)
				{
					m_Bumper.position = m_v3BumperVisiblePos + m_v3BumperHidePos * fLerpParam;
				}
			
				m_bBumperTransitionAborted = true;
			}
			
			yield return null;
		}
		
		// TRANSITION BACK TO WORLDMAP
		// ---
		if(bIsTransitionedToWorldmap)
		{
			// When entering the world map, the field of view narrows from 35 back to 15 after the
			// menus have moved.
			fTransitionRatio = 0.0f;
			
			while(fTransitionRatio < 1.0f)
			{
				fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / m_fTransitionDuration);
								
				float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;

	    		if(m_carCamera != null)
				{
					m_carCamera.fov = Mathf.Lerp(35.0f,15.0f,fLerpParam);
				}
				      
				yield return null;
			}
		}
		       
		// make worldmap visible again
		if(m_worldmap != null && bIsTransitionedToWorldmap)
		{
			m_worldmap.SetWorldMapEnabled(true);
		}
		
		// --- enable controle of new menu
		m_nCurrentFocus = nTransitionningTo;
		
		// The focus changes only here, so for the whole transition m_nCurrentFocus still names the
		// old menu. The handlers disable the old menu's controls before starting, and the new menu
		// is enabled at this point.
		if(m_nCurrentFocus >= 0)
			m_MenuArray[m_nCurrentFocus].ToggleControlState(true);
		
		m_bTransitionning = false;
	}
	
	// -------------------------------------------------	
	protected IEnumerator BumperTransition(Vector3 v3StartPosition, Vector3 v3EndPosition)
	{
		// Eases the title block between two positions; if the abort flag is set, it stops where it
		// is.
		float fTransitionRatio = 0.0f;
		
		while(fTransitionRatio < 1.0f && !m_bBumperTransitionAborted)
		{
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / m_fTransitionDuration);
			
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;  
			
			m_Bumper.position = Vector3.Lerp(v3StartPosition, v3EndPosition, fLerpParam);
			
			// --- next frame
			yield return null;
		}
	}
	
	// -------------------------------------------------
	protected IEnumerator BumperAnimation()
	{
		// hide all
		for(int i=0; i<6; i++)
		{
			// Plays FIRE from the right, FORGET from the left and behind, and AND from behind.
			// Combined pieces then replace FIRE and FORGET with a bounce, and the neon follows.
			// Once aborted, each step snaps into place with no sound or pause, but BumperShowNeon
			// still runs its full flicker.
			m_bumperElementArray[i].renderer.enabled = false;
		}
		
		Transform currentTr = m_bumperElementArray[(int)BumperElements.FIRE];
		Vector3 v3InitialPos = currentTr.localPosition;
		
		// FIRE starts 50 units to the right of its resting place and eases in over 0.5 s.
		Vector3 v3StartPos = v3InitialPos + Vector3.right * 50.0f;
		currentTr.localPosition = v3StartPos;
		
		currentTr.renderer.enabled = true;
		
		// Play transition sound
		if(!m_bBumperTransitionAborted)
		{
			m_context.PlayOneShotSFX(SFX.LogoFlight);
		}
			
		float fTransitionDuration = 0.5f;
		float fTransitionRatio = 0.0f;
		while(fTransitionRatio < 1.0f && !m_bBumperTransitionAborted)
		{
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / fTransitionDuration);
			
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;  
			
			currentTr.localPosition = Vector3.Lerp(v3StartPos, v3InitialPos, fLerpParam);
			
			yield return null;
		}
		
		if(m_bBumperTransitionAborted)
			currentTr.localPosition = v3InitialPos;
		
		if(!m_bBumperTransitionAborted)
			yield return new WaitForSeconds(0.5f);
		
		// ----
		currentTr = m_bumperElementArray[(int)BumperElements.FORGET];
		v3InitialPos = currentTr.localPosition;
		// FORGET starts 50 units left and 10 units back.
		v3StartPos = v3InitialPos + Vector3.left * 50.0f + Vector3.back * 10.0f;
		
		currentTr.localPosition = v3StartPos;
		currentTr.renderer.enabled = true;
		
		// Play transition sound
		if(!m_bBumperTransitionAborted)
		{
			m_context.PlayOneShotSFX(SFX.LogoFlight);
		}
			
		fTransitionRatio = 0.0f;
		while(fTransitionRatio < 1.0f && !m_bBumperTransitionAborted)
		{
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / fTransitionDuration);
			
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;  
			
			currentTr.localPosition = Vector3.Lerp(v3StartPos, v3InitialPos, fLerpParam);
			
			yield return null;
		}
		
		if(m_bBumperTransitionAborted)
			currentTr.localPosition = v3InitialPos;
		
		if(!m_bBumperTransitionAborted)
			yield return new WaitForSeconds(0.5f);
		
		// ----
		currentTr = m_bumperElementArray[(int)BumperElements.AND];
		v3InitialPos = currentTr.localPosition;
		v3StartPos = v3InitialPos + Vector3.back * 50.0f;
		currentTr.localPosition = v3StartPos;
		currentTr.renderer.enabled = true;
		
		// Play transition sound
		if(!m_bBumperTransitionAborted)
		{
			m_context.PlayOneShotSFX(SFX.LogoFlight);
		}
			
		// AND is quicker, and this 0.2 s also sets the length of the bounce that follows.
		fTransitionDuration = 0.2f;
		fTransitionRatio = 0.0f;
		while(fTransitionRatio < 1.0f && !m_bBumperTransitionAborted)
		{
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / fTransitionDuration);
			
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;  
			
			currentTr.localPosition = Vector3.Lerp(v3StartPos, v3InitialPos, fLerpParam);
			
			yield return null;
		}
		
		if(m_bBumperTransitionAborted)
			currentTr.localPosition = v3InitialPos;
		
		// ---
		m_bumperElementArray[(int)BumperElements.TITLE_ON].renderer.enabled = true;
		m_bumperElementArray[(int)BumperElements.FIRE].renderer.enabled = false;
		m_bumperElementArray[(int)BumperElements.FORGET].renderer.enabled = false;
		
		// Play transition sound
		if(!m_bBumperTransitionAborted)
		{
			m_context.PlayOneShotSFX(SFX.LogoCrash);
		}
			
		// Bounce
		v3StartPos = m_bumperElementArray[(int)BumperElements.TITLE_ON].localPosition;
		
		fTransitionRatio = 0.0f;
		while(fTransitionRatio < 1.0f && !m_bBumperTransitionAborted)
		{
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / fTransitionDuration);
			
			// A damped swing: at ratio 0.25 it is 1 × 0.75, which gives 7.5 units forward; at 0.75
			// it is -1 × 0.25, which gives 2.5 back; at 1 it is zero.
			float fSpringParam = Mathf.Sin(fTransitionRatio * Mathf.PI * 2.0f) * (1.0f - fTransitionRatio);
			
			m_bumperElementArray[(int)BumperElements.TITLE_ON].localPosition = v3StartPos + Vector3.forward * (fSpringParam * 10.0f);
			
			yield return null;
		}
			
		// Puts the piece back at its exact start point, whatever ratio the loop ended on.
		m_bumperElementArray[(int)BumperElements.TITLE_ON].localPosition = v3StartPos;
		
		if(!m_bBumperTransitionAborted)
			yield return new WaitForSeconds(0.5f);
		
		// Neon
		m_bumperElementArray[(int)BumperElements.SUB_OFF].renderer.enabled = true;
		m_bumperElementArray[(int)BumperElements.SUB_ON].renderer.enabled = true;
		
		yield return StartCoroutine(BumperShowNeon());
		
	}
	
	public IEnumerator BumperShowNeon()
	{
		// Keeps the lit subtitle invisible for 0.2 s, then flickers it at random alpha between 0.1
		// and 1 for 1 s, then sets it solid white and hides the unlit one. If there is no
		// PackedSprite, nothing happens.
		PackedSprite sprite = m_bumperElementArray[(int)BumperElements.SUB_ON].GetComponent<PackedSprite>();
		
		if(sprite != null)
		{
			Color color = Color.white;
			bool bShowNeon = false;
			float fTime = 0.0f;
			float fNextTime = 0.2f;
			
			if(!m_bBumperTransitionAborted)
			{
				m_context.PlaySFX(SFX.ChangeCar);
			}
			
			while(true)
			{
				color.a = (bShowNeon) ? Random.Range(0.1f,1.0f) : 0.0f;
				sprite.SetColor(color);
				
				fTime += Time.deltaTime;
				
				// The first time the timer passes, the dark phase switches to flicker and the
				// timer restarts with a 1 s limit; the next time it passes, the loop exits.
				if(fTime > fNextTime)
				{
					if(bShowNeon) break;
					
					bShowNeon = !bShowNeon;
					fNextTime = 1.0f;
					fTime = 0.0f;
				}
				
				yield return null;
			}
			
			sprite.SetColor(Color.white);
			// fin clignotement
			
			m_bumperElementArray[(int)BumperElements.SUB_OFF].renderer.enabled = false;
		}
	}
	
	// ---------------------------------------------------	
	public IEnumerator IntroCarCamera(Vector3 v3StartPos)
	{
		// Eases from the given start, with no rotation, to camera pose 0 over one transition
		// duration; Transition stops it by name.
		Transform targetTr = m_carCamPosArray[0];
		
		float fTransitionRatio = 0.0f;
		
		while(fTransitionRatio < 1.0f)
		{
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / m_fTransitionDuration);
			
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;  
            
			m_v3CarCameraPos = Vector3.Lerp(v3StartPos, targetTr.localPosition, fLerpParam);
			m_qCarCameraRot = Quaternion.Lerp(Quaternion.identity, targetTr.localRotation, fLerpParam);
			
			yield return null;
		}
	}
	
	// --
	public IEnumerator ChoosePlayerName()
	{
		// nouveau joueur
		if(!m_context.IsPlayerNameValidated())
		{
			// Opens the name popup at a fixed position and scale, filled with the localized title,
			// message and the current name; validation goes to OnPlayerNameValidated. Outside
			// mobile the text field takes focus, and the coroutine waits until the popup closes.
			PlayerNameTextField popup = PlayerNameTextField.OpenPopup();
			
			if(popup != null)
			{
				// repli
				popup.transform.position = new Vector3(-200.0f, 2000.0f, 25.0f);
				popup.transform.localScale = Vector3.one * 3.84f;
				
				popup.m_titleText.Text = lwLangManager.GetInstance().GetString("str_mnu_new_pseudo");
				popup.m_messageText.Text = lwLangManager.GetInstance().GetString("str_mnu_enter_name");
				
				// repli
				string sPlayerName = m_context.GetPlayerName();
				popup.m_textField.Text = sPlayerName;
				
				popup.SetPlayerNameCallBack(OnPlayerNameValidated);
				
				if(!GameContext.MOBILE_VERSION)
					UIManager.instance.FocusObject = popup.m_textField;
			}
			
			while(PlayerNameTextField.IsPopupOpened())
			{
				yield return null;
			}
		}
	}

	// ------------------------
	public IEnumerator CameraTurnAroundCar()
	{
		// After 3 s, swings the camera around a point 5 units ahead of its pose, rotating by 5 ×
		// sin(0.2 × t) degrees about Y, which is about one swing every 31 s. The distance stays 5,
		// and it runs until StartTransition stops it.
		yield return new WaitForSeconds(3.0f);
		
		Vector3 v3DirCamToCar = m_qCarCameraRot * Vector3.forward * 5.0f;
		Vector3 v3TargetCam = m_v3CarCameraPos + v3DirCamToCar;
		Vector3 v3NewDir = v3DirCamToCar;
		
		float fTime = 0.0f;
		float fTimeApplied = 0.0f;
		
		while(true)
		{
			v3NewDir = Quaternion.Euler( 0.0f, Mathf.Sin(fTimeApplied * 0.2f) * 5.0f, 0.0f) * v3DirCamToCar;
			m_v3CarCameraPos = v3TargetCam - v3NewDir;
			
			m_qCarCameraRot.SetLookRotation(v3TargetCam - m_v3CarCameraPos);
			
			fTime += Time.deltaTime;

			// The curve is t² below 0.5 s and t - 0.25 after, so both give 0.25 at 0.5 s and the
			// swing starts gently with no jump.
			fTimeApplied = fTime;
			if(fTimeApplied < 0.5f)
				fTimeApplied *= fTime;
			else
				fTimeApplied -= 0.25f;
			
			yield return null;
		} 
	}
	
	// ------------------------
	public int ComputeCamPosIndex(int nNumCategory, int nNumUpgrade)
	{		
		// Default pose 3 is the car menu; a category gives 6 + category, and category 0 with an
		// upgrade gives 9 + upgrade. For example (-1, 2) gives 3, (2, -1) gives 8, (0, -1) gives
		// 6, and (0, 1) gives 10; the result must lie within m_carCamPosArray.
		int nTransitionningTo = 3;
		
		if(nNumCategory > -1)
		{
			// CamPosIndex is 6 + nNumCategory -- store current car cam pos index
			nTransitionningTo = 6 + nNumCategory;
		}

		if(nNumCategory == 0 && nNumUpgrade > -1)
		{
			//  if Category == 0 --> CamPosIndex is 9 + nNumUpgrade
			nTransitionningTo = 9 + nNumUpgrade;
		}
		
		return nTransitionningTo;
	}
	
	// ---------------
	public IEnumerator ChangeCarCameraInGarage(int nIndex)
	{
		// The target and the start pose are read before any wait.
		Transform targetTr = m_carCamPosArray[nIndex];
		
		Vector3 v3StartPosition = m_v3CarCameraPos;
		Quaternion qStartRotation = m_qCarCameraRot;
		
		// hack. Because I want to keep the transition distinut from the menu transition
		if(m_nCurrentFocus == -1)
			yield return new WaitForSeconds(m_fTransitionDuration);
		
		float fTransitionRatio = 0.0f;
		
		while(fTransitionRatio < 1.0f)
		{
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / m_fTransitionDuration);
			
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;  
			
			m_v3CarCameraPos = Vector3.Lerp(v3StartPosition, targetTr.localPosition, fLerpParam);
			m_qCarCameraRot = Quaternion.Lerp(qStartRotation, targetTr.localRotation, fLerpParam);
			
			yield return null;
		}
	}

	// --------
	public void StartChangeCarCameraInGarage(int nNumCategory, int nNumUpgrade)
	{
		// Stops the running camera move by name and restarts it, so only one of these moves runs
		// at a time.
		int nIndex = ComputeCamPosIndex(nNumCategory, nNumUpgrade);
		
		StopCoroutine("ChangeCarCameraInGarage");
		StartCoroutine("ChangeCarCameraInGarage", nIndex);
	}

	// --------
	public void StartChangeCarCameraToMap()
	{
		// The last pose in the array is the one used for the world map.
		int nIndex = m_carCamPosArray.Length - 1; // last one
		
		StopCoroutine("ChangeCarCameraInGarage");
		StartCoroutine("ChangeCarCameraInGarage", nIndex);
	}
	
	// ---------------------------------------------------	
	public bool IsTransitionning()
	{
		// Also true while the bottom bar is moving; button handlers and the Back key check this
		// version.
		return m_bTransitionning || m_BottomBar.isTransitionning();
	}
	
	/// <summary>
	/// Covers only this menu's own transitions and ignores the bottom bar.
	/// </summary>
	public bool IsRootMenuTransitionning()
	{
		return m_bTransitionning;
	}
	
	// ---------------------------------------------------
	public IEnumerator UpdateStarCountBar()
	{
		yield return StartCoroutine(m_StarBar.Show());
	}

	// ---------------------------------------------------
	// Outgame Event
	// ---------------------------------------------------
	public void CarClicked()
	{
		// Leaving a multiplayer setup tears down the network objects and switches to FreeRun. This
		// happens before the transition check, so it runs even when the click is otherwise
		// ignored.
		if(m_context.raceMode == RaceMode.Multi)
		{
			m_context.DestroyConcurrentData();
			m_context.DestroyNetworkObject();
			
			m_context.raceMode = RaceMode.FreeRun;
		}
		
		if(IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning CarClicked");
			return;
		}
		
		if(GameContext.IsFreemiumActivated())
		{
			Freemium.HideMenuButton();
		}
		
		int nTransitionningTo = 3; // car menu
		
		if(m_nCurrentFocus >= 0) // not when waiting for other player ...
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		
		m_context.PlayOneShotSFX(SFX.Validate);
		
		// The bottom bar is hidden before moving to the car menu.
		if(m_BottomBar.m_bIsVisible)
			m_BottomBar.SetVisible(false);
				
		StartTransition(nTransitionningTo);
	}
	
	public void GarageClicked(IUIObject obj)
	{
		CarClicked();
	}
	
	public void QuitGame(IUIObject obj)
	{
		// Plays the sound and then asks for confirmation in a popup.
		m_context.PlaySFX(SFX.Validate);
		
		StartCoroutine(ConfirmQuit());
	}

	public void ReinitClicked()
	{
		// Hides the bottom bar and then asks for confirmation.
		m_BottomBar.SetVisible(false);
		
		StartCoroutine(StartConfirmReinit());
	}
	
	public IEnumerator StartConfirmReinit()
	{
		// Only on a yes: resets the context, then refreshes every view built from the old data,
		// namely the options menu, records, player panel, world map, selected car look, upgrades
		// and bottom bar, and finally shows the confirmation.
		yield return StartCoroutine(m_BuyPopup.ConfirmReinit());
		if(m_BuyPopup.m_bResponse)
		{
			m_context.Reinitialize();
			
			m_MenuArray[4].UpdateVolumeSliders();
			m_MenuArray[4].UpdateToggleFlightUpDown();
			
			m_RecordPopup.UpdateValues();
			
			UpdatePlayerInfos();
			
			if(m_worldmap != null)
				m_worldmap.ResetWorldMap();
								
			m_PlayerCars[m_context.selectedCar].GetComponent<lwCar_Custom>().UpdateCustom();
			m_PlayerCars[m_context.selectedCar].GetComponent<lwCar_Upgrades>().UpdateUpgrades();
			
			m_BottomBar.UpdateButtons();
			
			yield return StartCoroutine(m_BuyPopup.ReinitOk());
		}
	}
	
	public IEnumerator ConfirmQuit()
	{
		// Waits 0.5 s after the popup closes and quits only if the player agreed.
		yield return StartCoroutine(m_BuyPopup.ConfirmQuit());
		
		yield return new WaitForSeconds(0.5f);
		
		if(m_BuyPopup.m_bResponse)
		{
			Application.Quit();
		}
	}
	
	public IEnumerator StartWaitingForOtherPlayer(UDPConnection udp)
	{
		// When the player answers the waiting popup, the network objects are torn down.
		yield return StartCoroutine(m_BuyPopup.WaitForOtherPlayer());
		
		if(m_BuyPopup.m_bResponded)
		{
			m_context.DestroyConcurrentData();
			m_context.DestroyNetworkObject();
		}
	}
	
	// -----
	public void PlayClicked(IUIObject obj)
	{
		if(IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning PlayClicked");
			return;
		}
		
		if(m_nCurrentFocus >= 0) // not when waiting for other player ...
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		
		int nTransitionningTo = 1;
		
		StartTransition(nTransitionningTo);
	}
	
	public void MultiClicked(IUIObject obj)
	{
		if(IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning MultiClicked");
			return;
		}
		
		// With freemium on, this only opens the freemium popup and stays on the current menu.
		if(GameContext.IsFreemiumActivated())
		{
			Freemium.OpenPopup();
			return;
		}
		
		if(m_nCurrentFocus >= 0) // not when waiting for other player ...
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		
		int nTransitionningTo = 5;
		
		StartTransition(nTransitionningTo);
	}
	
	public void JoinClicked(IUIObject obj)
	{
	}
	
	public void HostClicked(IUIObject obj)
	{
		if(IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning HostClicked");
			return;
		}
		
		int nTransitionningTo = -1;
		
		StartTransition(nTransitionningTo);
	}
	
	// ----------
	public void RecordsClicked(IUIObject obj)
	{
		if(IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning OptionClicked");
			return;
		}
		
		if(GameContext.IsFreemiumActivated())
		{
			Freemium.HideMenuButton();
		}
		
		// currentFocus is -2 after ressurect poup
		if(m_nCurrentFocus >= 0)
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		
		// The records popup is enabled right away, while the transition toward menu 2 is still
		// running.
		int nTransitionningTo = 2;
		
		StartTransition(nTransitionningTo);
		
		if(m_RecordPopup != null) // hack soft
		{
			m_RecordPopup.SetEnabled(true);
		}
	}
	
	// ---------------------
	public void OptionClicked(IUIObject obj)
	{
		if(IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning OptionClicked");
			return;
		}
		
		if(GameContext.IsFreemiumActivated())
		{
			Freemium.HideMenuButton();
		}
		
		// currentFocus is -2 after ressurect poup
		if(m_nCurrentFocus >= 0)
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		
		int nTransitionningTo = 4;
		
		StartTransition(nTransitionningTo);
	}
	
	// ----------------------------
	public void SoloClicked(IUIObject obj)
	{
		if(IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning SoloClicked");
			return;
		}
		
		if(m_nCurrentFocus >= 0)
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
			
		// Target -1 is the world map.
		StartTransition(-1);
		
		if(GameContext.IsFreemiumActivated())
		{
			Freemium.HideMenuButton();
		}
	}
	
	// ---------------------------------------------------	
	public void BackToTitleClicked(IUIObject obj)
	{
		if(IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning BackToTitleClicked");
			return;
		}
		
		if(GameContext.IsFreemiumActivated())
		{
			Freemium.ShowMenuButton();
		}
		
		// When leaving the car menu (3) with a locked car selected, the highest unlocked index is
		// chosen instead. For example, with five cars where car 4 is locked and car 3 is unlocked,
		// car 3 is shown. At least one car must be unlocked.
		int nTransitionningTo = 0;
		{
			int nPreviousCarMenuCategory = 3;
			
			if(m_nCurrentFocus == nPreviousCarMenuCategory) // lastMenu
			{
				int nPreviousCarId = m_context.selectedCar;
				
				if(!m_context.IsCarUnlocked(nPreviousCarId))
				{
					int nLastCarId = AssetHolder.get().GetCarCount() - 1;
					
					while(!m_context.IsCarUnlocked(nLastCarId))
					{
						nLastCarId--;
					}
					
					m_PlayerCars[nPreviousCarId].SetActiveRecursively(false); // hide previous car
					
					m_context.selectedCar = nLastCarId;
					
					m_PlayerCars[nLastCarId].SetActiveRecursively(true);     // show new car
				}
			}
		}
		
		// The bottom bar and records popup are put away when returning to menu 0.
		if(m_BottomBar != null)
		{
			m_BottomBar.SetVisible(false);
		}
		
		if(m_nCurrentFocus >= 0)
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		
		nTransitionningTo = 0; // play menu
		
		StartTransition(nTransitionningTo);
		
		if(m_RecordPopup != null)
		{
			m_RecordPopup.SetEnabled(false);
		}
	}
	
	// ---------------------------------------------------	
	public void BackToSoloClicked(IUIObject obj)
	{
		if(IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning BackToSoloClicked");
			return;
		}
		
		if(m_nCurrentFocus >= 0)
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		
		int nTransitionningTo = 1;
		
		StartTransition(nTransitionningTo);
	}
	
	// ---------------------------------------------------	
	public IEnumerator StartRace()
	{
		// In Multi mode this creates the network prefab under the context, hosts, and stores its
		// NetRcpMsg, with no fade or level load; a missing prefab does nothing. Other modes fade
		// to black over 1 s and then load the Race level.
		if(m_context.raceMode == RaceMode.Multi)
		{
			GameObject netPrefab = Resources.Load("Network/UDPNetwork") as GameObject;
			if (netPrefab != null) 
			{
				m_context.NetworkPrefabInstance = GameContext.Instantiate(netPrefab) as GameObject;
				m_context.NetworkPrefabInstance.transform.parent = m_context.transform;
				
				UDPConnection udp = m_context.NetworkPrefabInstance.GetComponent<UDPConnection>();
				if (udp != null)
				{
					udp.Host();
				}
				
				m_context.netRcpMsg = m_context.NetworkPrefabInstance.GetComponent<NetRcpMsg>();
			}
		}
		else
		{
			yield return StartCoroutine(FadeOut(1.0f, Color.black));
			
			m_context.Application_LoadLevel("Race");
		}
	}
	
	// -------------------
	public void UpdatePlayerInfos()
	{
		// Each text is optional; points are formatted by ValToScore and stars shown with an "x"
		// prefix, so 12 stars reads "x12".
		if(m_playerNameText != null)
		{
			m_playerNameText.Text = m_context.GetPlayerName();
		}
		if(m_playerPointsText != null)
		{
			m_playerPointsText.Text = GameContext.ValToScore(m_context.GetPlayerTotalPoints());
		}
		if(m_playerStarCountText != null)
		{
			m_playerStarCountText.Text = "x" + m_context.GetPlayerStarCount();
		}
	}
}
