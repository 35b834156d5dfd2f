/*
 * Builds the world map's event pins from the GlobalSettings tiers, places them on screen through
 * the map camera, and keeps one tier and one pin selected. Start creates the pins, picks the
 * starting tier from the player's last event and, half a second later, selects a pin. Pan gestures
 * and arrow keys change tier through NextTier and PrevTier. Both go through SetTier, which moves
 * the camera, hides the old tier's pins and animates the new ones in. Every camera move
 * re-projects all pins onto the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapController : MonoBehaviour
{
    public MapPinControl m_mapPinControlPrefab;
    public MapCamera m_mapCamera;
    public TierNavigator m_tierNavigator;
	public GestureRecognizer m_gestureRecognizer;
    public MapView m_mapView;
    public UIRoot m_mapViewUiRoot;
    public UIPanel m_pinsPanel;

    private MapPinControl[][] m_mapPinsOnTiers;
    private Vector3 m_panStartPosition;
    private static readonly float ChangeTierPanThreshold = 0.1f;
    private int m_currentTierIndex;
    private MapPinControl m_currentlySelectedPin;
    private float m_pixelSizeAdjustment;
    private List<MapPinControl> m_mapPins;

    private void Awake()
    {
        // Without prior initialization the scene switches to Initialization and no handlers are
        // attached.
        if (!InitializationController.IsInitializationDone)
        {
            Application.LoadLevel("Initialization");
            return;
        }
        
        m_gestureRecognizer.PanGestureStarted += HandlePanGestureStarted;
        m_gestureRecognizer.PanGestureChanged += HandlePanGestureChanged;
        m_gestureRecognizer.PanGestureEnded += HandlePanGestureEnded;

        m_mapPins = new List<MapPinControl>();
        m_mapCamera.PositionChanged += MapCameraPositionChanged;
    }
    
    private void Start()
    {
        InitializeMapPins();

        m_tierNavigator.Initialize(GlobalSettings.Instance.Tiers.Count);
        
        // NOTE: needed for pins to recalculate screen positions
        m_pixelSizeAdjustment = m_mapViewUiRoot.GetPixelSizeAdjustment(Screen.height);
        
        // After a boss event with 5 races completed, the map opens on the next tier, clamped to
        // 0..2, so last index 2 stays at 2. Otherwise it opens on the last event's tier.
        if (Player.Instance.PlayerProgress.lastEvent.TierEventType == "boss" &&
		    Player.Instance.PlayerProgress.GetTierEvent(Player.Instance.PlayerProgress.lastEvent.TierIndex, "boss").RacesCompleted == 5)
        {
            SetTier(Mathf.Clamp(Player.Instance.PlayerProgress.lastEvent.TierIndex + 1, 0, 2));
        }
        else
        {
            SetTier(Player.Instance.PlayerProgress.lastEvent.TierIndex);
        }

        StartCoroutine(SelectFirstPinHack());
        UnlockDifficulty();
        TutorialManager.Instance.CheckForTutorialStep();
        InterstitialManager.Instance.ShowInterstitialAd("map", null);
    }

	private IEnumerator SelectFirstPinHack()
    {
        yield return new WaitForSeconds(0.5f);
        SelectFirstPin(Player.Instance.PlayerProgress.lastEvent.TierEventType);    
    }

    void MapCameraPositionChanged(object sender)
    {
        RefreshPinPositions();
    }

	private void HandlePanGestureStarted(Vector3 position)
    {
        m_panStartPosition = position;
    }
    
	private void HandlePanGestureChanged(Vector3 position, float changeDeltaValue, float changeTotalValue)
    {
        float diff = m_panStartPosition.x - position.x;
        // Dragging left gives a positive diff, and the 0.8 factor scales the screen fraction, so a
        // drag across half the screen peeks 0.4 ahead.
        m_mapCamera.Peek(0.8f * (diff / Screen.width));
    }

	private void HandlePanGestureEnded(Vector3 position)
    {
        float diff = Mathf.Abs(m_panStartPosition.x - position.x);
        
        // The threshold is a fraction of screen width: on 1000 pixels, a drag from 600 to 450
        // gives 0.15, and because it moved left it advances a tier.
        if (diff / Screen.width > ChangeTierPanThreshold)
        {
            if (position.x < m_panStartPosition.x)
                NextTier();
            else
                PrevTier();
        }
        else
        {
            // Short drags send the camera back to the current tier's time, undoing the peek.
            m_mapCamera.GoToTier(m_currentTierIndex);
        }
    }

    private void InitializeMapPins()
    {
        // Jagged array indexed by tier position in GlobalSettings and then by event position;
        // m_mapPins holds the same pins in one flat list.
        m_mapPinsOnTiers = new MapPinControl[GlobalSettings.Instance.Tiers.Count][];
        
        // each tier
        int tierIndex = 0;
        foreach (GlobalSettingsData.Tier tier in GlobalSettings.Instance.Tiers)
        {
            m_mapPinsOnTiers[tierIndex] = new MapPinControl[tier.Events.Count];
            
            // each event
            int eventIndex = 0;
            foreach (GlobalSettingsData.Event evt in tier.Events)
            {                
                Vector3 position = GetEventPinPosition(tier.Level, evt.Type);
                Texture2D icon = GetTierIcon(evt.Type);
                if (icon == null)
                {
                    Debug.LogError("No icon for event " + evt.Type);
                    // This returns from the whole method, so later pins are not created and the
                    // tutorial hiding below does not run.
                    return;
                }
               
                MapPinControl mapPinControl = (MapPinControl) Instantiate (m_mapPinControlPrefab);

                float progress = GetPlayerEventProgress(tier.Level, evt.Type);

                mapPinControl.Initialize(tier, evt, icon, evt.Name, position, progress);
                mapPinControl.transform.parent = m_pinsPanel.transform;
                mapPinControl.transform.localScale = Vector3.one;
                mapPinControl.UpdateScreenPosition(m_mapCamera.camera, m_pixelSizeAdjustment);
                // Pins start transparent, and AnimateMapPinsShow reveals the current tier's pins.
                mapPinControl.m_panel.GetComponent<AlphaAnimProxy>().m_alpha = 0;               

                m_mapPinsOnTiers[tierIndex][eventIndex] = mapPinControl;
                
                var buttonBehavior = mapPinControl.GetComponent<ButtonBehavior>();
                buttonBehavior.Clicked += MapPinClickedClicked;

                m_mapPins.Add(mapPinControl);
                
                // Fully completed events get a disabled pin, which clicks and TrySelectingPin both
                // skip.
                if (progress == 1.0f)
                {
                    mapPinControl.Disable();
                }
                
                ++eventIndex;
            }
            
            ++tierIndex;
        }

        // Until each tutorial step is done, its tier1 pin stays invisible and cannot be clicked.
        if (!TutorialManager.Instance.WasStepCompleted("daily"))
        {
            var pin = FindMapPinControl("tier1", "daily");
            pin.GetComponent<UIWidget>().alpha = 0;
            pin.GetComponent<ButtonBehavior>().SetEnabled(false);
            pin.m_circle.m_mesh.gameObject.SetActive(false);
        } 

        if (!TutorialManager.Instance.WasStepCompleted("tournament"))
        {
            var pin = FindMapPinControl("tier1", "ladder");
            pin.GetComponent<UIWidget>().alpha = 0;
            pin.GetComponent<ButtonBehavior>().SetEnabled(false);
            pin.m_circle.m_mesh.gameObject.SetActive(false);
        }    
    }

    private float GetPlayerEventProgress(int tier, string eventName)
    {
        // Events of type "regullar" always report 0 progress.
        if (eventName == "regullar") return 0;

		// Player progress is looked up with tier - 1, while the opponent count uses the level
		// itself; 2 races done out of 4 opponents gives 0.5.
		TierEvent tierEvent = Player.Instance.PlayerProgress.GetTierEvent(tier - 1, eventName);
		if (tierEvent != null)
        {
			int racesCompleted = tierEvent.RacesCompleted;
			int opponentsWithinTier = GlobalSettings.Instance.GetOpponentsByTierEvent(tier, eventName).Count;
            return (float) racesCompleted / opponentsWithinTier;
        }
        else
        {
            Debug.LogWarning("Player doesn't have event '" + eventName + "' in his progress");
            return 0;    
        }
    }
    
    private void MapPinClickedClicked(object sender)
    {
        // The sender is the pin's ButtonBehavior, subscribed in InitializeMapPins.
        var mapPinControl = ((ButtonBehavior) sender).GetComponent<MapPinControl>();
        if (mapPinControl.IsEnabled)
        {
            if (m_currentlySelectedPin == mapPinControl)
                return;
                
            SelectMapPin( mapPinControl );
            m_mapView.SelectTierEvent( mapPinControl.Event.Type );
        }
    }
    
    private Vector3 GetEventPinPosition(int tierLevel, string eventType)
    {
        string tierName = "tier" + tierLevel;
        
        // Pins sit at child transforms named tier<level>/Events/<type>; a missing one logs an
        // error and gives Vector3.zero.
        Transform tierTransform = transform.FindChild(tierName);
        if (tierTransform == null)
        {
            Debug.LogError(string.Format("No such tier ({0})", tierName));
            return Vector3.zero;
        }
        
        Transform eventsTransform = tierTransform.FindChild("Events/" + eventType);
        if (eventsTransform == null)
        {
            Debug.LogError(string.Format("No such event ({0})", eventType));
            return Vector3.zero;
        }
        
        return eventsTransform.position;
    }
    
    private static Texture2D GetTierIcon(string eventType)
    {
		return Resources.Load("MapIcons/" + eventType) as Texture2D;
    }
    
    private int GetUnlockedDifficulty()
    {
		var progress = Player.Instance.PlayerProgress;
		// Two tier1 boss races unlock difficulty 1 and three unlock difficulty 2, each only while
		// its popup flag is unset.
		if (progress.GetTierEvent("tier1", "boss").RacesCompleted == 2 && !progress.otherEvents.Difficulty1UnlockedPopup.Value)
            return 1;   
                     
		if (progress.GetTierEvent("tier1", "boss").RacesCompleted == 3 && !progress.otherEvents.Difficulty2UnlockedPopup.Value)
            return 2;
        
        return -1;
    }
    
    private void UnlockDifficulty()
    {
        int difficulty = GetUnlockedDifficulty();

        if (difficulty != -1)
        {
            if (difficulty == 1)
            {
                m_mapView.ShowDifficultyUnlockedPopup(1);
                Player.Instance.PlayerProgress.otherEvents.Difficulty1UnlockedPopup.Value = true;
            }
            else if (difficulty == 2)
            {
                m_mapView.ShowDifficultyUnlockedPopup(2);
                Player.Instance.PlayerProgress.otherEvents.Difficulty2UnlockedPopup.Value = true;
            }
            
            // Saving stores the popup flag, so each popup is shown once.
            Player.Instance.Save();
        }
    }
    
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow)) PrevTier();
        else if (Input.GetKeyDown(KeyCode.RightArrow)) NextTier();
    }

    private void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            RefreshPinPositions();
        }
    }
    
    private void RefreshPinPositions()
    {
        foreach (var pin in m_mapPins)
        {
            pin.UpdateScreenPosition(m_mapCamera.camera, m_pixelSizeAdjustment);
        }

        m_pinsPanel.Refresh();
    }

    public void SetTier(int tierIndex)
    {
		// GoToTier runs only on a real change; in Start the index begins at 0, where Awake already
		// placed the camera.
		if (tierIndex != m_currentTierIndex) m_mapCamera.GoToTier(tierIndex);
		
        if (m_currentTierIndex != tierIndex)
        {
            // Both coroutine calls use string names because StopCoroutine(string) only stops
            // coroutines that were started by name.
            StopCoroutine("AnimateMapPinsShow");
            HidePinsOnTier(m_currentTierIndex);
        }

        m_currentTierIndex = tierIndex;
        // This runs even when the tier is unchanged, so the first call from Start reveals the
        // initial pins.
        StartCoroutine("AnimateMapPinsShow", m_currentTierIndex);

        m_tierNavigator.TierIndex = m_currentTierIndex;
		m_tierNavigator.TierName = GlobalSettings.Instance.Tiers[m_currentTierIndex].Name;

        m_mapView.SetTierIndex(tierIndex);
    }

    private void SelectFirstPin()
    {
        // The fallback order is regullar, then ladder, then boss, stopping at the first enabled
        // pin.
        if (!TrySelectingPin("regullar") && !TrySelectingPin("ladder") && !TrySelectingPin("boss"))
        {
            Debug.Log("No pin to select");
        }
    }
    
    private void SelectFirstPin(string lastEventName)
    {
        if (lastEventName == "boss")
        {
            // A boss last event selects run_for_cash instead.
            lastEventName = "run_for_cash";
        }        
        
        if (!TrySelectingPin(lastEventName))
        {
            SelectFirstPin();
        }
    }
    
    private bool TrySelectingPin(string eventName)
    {
        // Matches the current tier's Type string against each pin's tier Type.
        MapPinControl pin = FindMapPinControl(GlobalSettings.Instance.Tiers[m_currentTierIndex].Type, eventName);

        if (pin != null && pin.IsEnabled)
        {
            m_mapView.SelectTierEvent(eventName);
			SelectMapPin(pin);
            return true;
        }

        Debug.Log(string.Format("Can't select {0} of {1}", eventName, m_currentTierIndex));
        return false;
    }

    public void NextTier()
    {
        if (m_currentTierIndex == GlobalSettings.Instance.Tiers.Count - 1) return;

        SetTier(m_currentTierIndex + 1);
        SelectFirstPin();
    }

    public void PrevTier()
    {
        if (m_currentTierIndex == 0) return;

        SetTier(m_currentTierIndex - 1);
        SelectFirstPin();
    }

    private void HidePinsOnTier(int tierIndex)
    {
        foreach (var pin in m_mapPinsOnTiers[tierIndex])
        {
            pin.PlayHide();
        }
    }

    private IEnumerator AnimateMapPinsShow(int tierIndex)
    {
        foreach (var pin in m_mapPinsOnTiers[tierIndex])
        {
            // Stops revealing once another tier has been chosen; the 0.1 s wait staggers the pins
            // one after another.
            if (tierIndex != m_currentTierIndex) yield break;
            
            yield return new WaitForSeconds(0.1f);
            pin.PlayShow();    
        }        
    }

    public void SelectMapPin(MapPinControl mapPinControl)
    {
        // Only one pin is selected at a time.
        if (m_currentlySelectedPin != null)
        {
            m_currentlySelectedPin.SetSeleced(false);
        }

        m_currentlySelectedPin = mapPinControl;
        mapPinControl.SetSeleced(true);
    }

    public MapPinControl FindMapPinControl(string tierType, string eventType)
    {
        foreach (MapPinControl pin in m_mapPins)
        {
            if (pin.m_tier.Type == tierType && pin.m_tierEvent.Type == eventType)
            {
                // Returns the first match, or null when none exists.
                return pin;    
            }
        }

        return null;
    }
}
