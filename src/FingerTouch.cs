/*
 * Turns single-pointer mouse or touch events from OnGUI into click and drag handling for map and
 * city objects. On press it raycasts first through the secondary GUI camera and then through the
 * main one, and classifies the hit object by tag into a ClickType. That type is kept in nResult,
 * and the RaycastHit is kept in hit, from press until release. A drag starts only once the pointer
 * has moved a tenth of the screen width from the press, and then each movement delta is forwarded
 * to a named panel. A release without a drag uses the stored click type and hit object to pick an
 * action.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;

public class FingerTouch : Base
{
    //detect the finger activity.

    private Camera UICamera;
    private Camera UICamer1;

    private LayerMask mask;
    private Ray ray;
    private RaycastHit hit;

    private Vector3 vMouseDown;
    private Vector3 vLastDrag;
    private Vector3 vMouserMove;
    private Vector3 vMouserUp;

    private Vector3 vMoveDir;
    private float fStartMoveTime;


    private InputType CurInput;
    private float fCloseDist;

    private bool bScale;

    private float fCameraSpeed = 0.05f;

	private NoviceGuideCtr _GuideScr = null;
	
	/// <summary>
	/// Looks up the guide controller lazily and caches it once found; while GuideRoot is absent,
	/// each access repeats the search.
	/// </summary>
	private NoviceGuideCtr GuideScr 
	{
		get
		{
			if(_GuideScr == null)
			{
				Transform TGuideScr = GameObject.Find("GUIRoot").transform.FindChild("Canvas1/GuiCamera1/GuideRoot");
				
				if(TGuideScr != null)
				{
					_GuideScr = TGuideScr.GetComponent<NoviceGuideCtr>();
				}
			}
			
			return _GuideScr;
		}
	}
	
    void Awake()
    {
        UICamera = GameObject.Find("GUIRoot").transform.FindChild("Canvas/GuiCamera").GetComponent<Camera>();
        UICamer1 = GameObject.Find("GUIRoot").transform.FindChild("Canvas1/GuiCamera1").GetComponent<Camera>();

        // Drag threshold in pixels, so on a screen 1080 pixels wide a press must move 108 pixels
        // before it counts as a drag.
        fCloseDist = Screen.width * 0.1f;
    }

    public bool bCityAnima = false;


    private ClickType CheckMouseDown()
    {
        int nUILayer = LayerMask.NameToLayer("UI");
        int nSmallMapLayer = LayerMask.NameToLayer("servermap");
        mask = (1 << nUILayer) | (1 << nSmallMapLayer);
        ray = UICamer1.ScreenPointToRay(Input.mousePosition);
        // Any hit on these layers ends the check here, even one with an unlisted tag returning
        // Click_None, so the second raycast only runs when this one hits nothing.
        if (Physics.Raycast(ray, out hit, 1024, mask.value))
        {
            switch (hit.transform.tag)
            {
                case "servermap":
                    return ClickType.Click_ServerMap;
                case "landmap":
                    return ClickType.Click_LandMap;
                default:
                    return ClickType.Click_None;

            }
        }

        int nMapLayer = LayerMask.NameToLayer("Map");
        int nCityLayer = LayerMask.NameToLayer("City");
        int nBuildLayer = LayerMask.NameToLayer("Build");
        int nBuildUILayer = LayerMask.NameToLayer("BuildUI");
        mask = (1 << nUILayer) | (1 << nMapLayer) | (1 << nCityLayer) | (1 << nBuildLayer) | (1 << nBuildUILayer);
        ray = UICamera.ScreenPointToRay(Input.mousePosition);
        // Tags not matched below fall through to Click_None at the end.
        if (Physics.Raycast(ray, out hit, 512, mask.value))
        {
            switch (hit.transform.tag)
            {
                case "Map":

                    return ClickType.Click_MapGround;
                case "City":

                    return ClickType.Click_CityGround;
                case "Build":

                    return ClickType.Click_Build;
                case "Town":
                    return ClickType.Click_Town;
                case "BuildUI":
                    return ClickType.Click_BuildUI;
                case "Government":
                    return ClickType.Click_GovernMent;


                case "soilder":
                    return ClickType.Click_Soilder;
                case "repair":
                    return ClickType.Click_Repair;
                case "box":
                    return ClickType.Click_Box;
                case "HarvestIcon":
                    return ClickType.Click_HarvestIcon;
            }
        }

        return ClickType.Click_None;
    }
    /// <summary>
    /// Holds the press's classification so the drag and release handlers act on what was pressed,
    /// not on what is under the pointer now.
    /// </summary>
    private ClickType nResult;
    private Event Mouse;
    void OnGUI()
    {
        // A second finger resets the gesture to Input_None, so drags and releases are ignored
        // until a fresh press sets Input_Down again.
        if (Input.touchCount > 1)
        {
            CurInput = InputType.Input_None;
            return;
        }

        Mouse = Event.current;
        if (Mouse != null && Mouse.isMouse)
        {
            switch (Mouse.type)
            {
                case EventType.MouseDown:
                    {
							if(GuideScr != null)
							{
								// Called on every press, before the raycast, even when nothing is
								// hit.
								GuideScr.RecordTime(false);
							}

                        nResult = CheckMouseDown();

                        // nResult is now Click_None, so later drag and release switches match no
                        // case, and CurInput keeps its previous value.
                        if (nResult == ClickType.Click_None)
                        {
                            break;
                        }

                        vMouseDown = Input.mousePosition;
                        CurInput = InputType.Input_Down;
                        fStartMoveTime = Time.time;

                        // Seeding the last drag point with the press point makes the first drag
                        // delta measure from where the press began.
                        vLastDrag = vMouseDown;

                        // Cleared on each press that hits something; the release handler sets it
                        // back to true.
                        mapManager.SetFingerStatus(false);

                        switch (nResult)
                        {
                            case ClickType.Click_MapGround:
                            case ClickType.Click_Town:
                            case ClickType.Click_BuildUI:
                            case ClickType.Click_GovernMent:
                                mapManager.SetFingerStatus(false);
                                break;
                        }

                        break;
                    }
                case EventType.MouseDrag:
                    {
                        if (CurInput != InputType.Input_Down && CurInput != InputType.Input_Drag) break;
                        // For example, with a 108 pixel threshold, a move of 50 pixels from the
                        // press is ignored, while a move of 120 pixels starts the drag with a
                        // first delta of about 120 pixels.
                        if (CurInput == InputType.Input_Down && Vector3.Distance(vMouseDown, Input.mousePosition) < fCloseDist) break;

                        vMouserMove = Input.mousePosition;
                        // Per-event screen delta; moving from (300,200) to (310,195) gives
                        // (10,-5,0).
                        vMoveDir = vMouserMove - vLastDrag;
                        CurInput = InputType.Input_Drag;
                        vLastDrag = vMouserMove;

                        switch (nResult)
                        {
                            case ClickType.Click_LandMap:
                                // The delta goes to the panel method by name, so only land and
                                // server map presses move anything while dragging.
                                Util.CallMethod("panel_landmap", "SetMapPosByFinger", vMoveDir);

                                break;
                            case ClickType.Click_ServerMap:
                                Util.CallMethod("panel_serverlist", "movemap", vMoveDir);
                                break;
                            case ClickType.Click_MapGround:
                            

                            case ClickType.Click_Town:
                            

                            case ClickType.Click_BuildUI:
                          

                            case ClickType.Click_GovernMent:
                                break;
                        }
                        break;
                    }
                case EventType.MouseUp:
                    {

					if(GuideScr != null)
					{
						GuideScr.RecordTime(true);
					}

                        // Runs on every release, even after a press that hit nothing, and pairs
                        // with the false set on press.
                        mapManager.SetFingerStatus(true);
                        // A finished drag triggers no click action; all the cases here do nothing.
                        if (CurInput == InputType.Input_Drag)
                        {
                            switch (nResult)
                            {
                                case ClickType.Click_MapGround:
                                case ClickType.Click_Town:
                                case ClickType.Click_BuildUI:
                                case ClickType.Click_GovernMent:
                                    break;
                            }

                        }
                        else if (CurInput == InputType.Input_Down)
                        {
                            // Only a release with no drag past the threshold acts as a click.
                            switch (nResult)
                            {
                                case ClickType.Click_Soilder:
                                    citymager.clicksoidler();
                                    break;
                                case ClickType.Click_Repair:
                                    citymager.clickrepair();
                                    break;
                                case ClickType.Click_Box:
                                    // hit still holds the press's raycast, because the raycast
                                    // only runs on MouseDown, so the object passed is the one
                                    // pressed, not the one under the release point.
                                    citymager.clickboxef(hit.transform.gameObject);
                                    break;
                                case ClickType.Click_HarvestIcon:
                                    citymager.clickHarvestIcon(hit.transform.gameObject);
                                    break;
                                case ClickType.Click_MapGround:
                                    break;
                                case ClickType.Click_Town:
                                    
                                    Util.CallMethod("panel_buildinfo", "Disable");
                                    break;
                                case ClickType.Click_BuildUI:
                                    break;
                                case ClickType.Click_GovernMent:
                                    break;
                                case ClickType.Click_Build:
                                    // While the public bCityAnima flag is set, taps on buildings
                                    // are ignored.
                                    if(bCityAnima) break;
                                    citymager.BuildCallBack(hit.transform.gameObject);
                                    break;
                                case ClickType.Click_CityGround:
                                    // A tap on empty city ground closes the building info panel
                                    // and plays the click sound.
                                    Util.CallMethod("panel_buildinfo", "Disable");
                                    Util.CallMethod("audio", "play", "effect_click_spaceground");
                                    break;
                            }
                        }

                        // Marking the gesture as up makes later drag events fail the Input_Down or
                        // Input_Drag check until the next press.
                        CurInput = InputType.Input_Up;
                        break;
                    }
            }
        }
    }
}
