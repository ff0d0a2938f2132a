/*
 * Switches the room-creation dialog between card game modes when a mode toggle turns on. It shows
 * or hides the room, player-count, suit and notice objects, resets the round and player toggles to
 * their first choice, and writes the mode, player counts, suit choices and round count into prefs.
 * The diamond cost label is refreshed with those same defaults. ManageRoom, ManagePlayer and
 * CreatRoomDlg read these prefs later, so the values written here stay in force until another
 * toggle changes them. Awake caches the toggles and the label, and Start writes mode 0 as the
 * first default.
 */
using UnityEngine;

using poker.Core.Packet;
using Poker.Core.Poker;

public class CardGameModeProc : BaseGame {

    public GameObject roomPanelObject;
    public GameObject fourPlayerPanelObject;
    public GameObject fivePlayerPanelObect;
    public GameObject suitPanelObject;
	public GameObject sprNotReady;
	public GameObject sprItemCount;
	public GameObject sprNotice;
    public GameObject sprCreateButton;

    /// <summary>
    /// Set to 0, 5 or 3 by the mode buttons and mirrored into the "CardGameMode" pref every time it
    /// changes.
    /// </summary>
    private int gameMode;

    private UIToggle[] RoomToggles;    
    /// <summary>
    /// Holds either the four-player panel toggles or the five-player panel toggles. The handler
    /// tells which set it holds by its length: it indexes three entries in the first set and two in
    /// the second.
    /// </summary>
    private UIToggle[] playertoggles;
	private UILabel JewelCount;

	void Awake()
	{
        RoomToggles = roomPanelObject.GetComponentsInChildren<UIToggle>();
        // Passing true also collects toggles on inactive objects, so the player toggles are found
        // even while their panel is hidden. The room toggles on the line above are collected
        // without it.
        playertoggles = fourPlayerPanelObject.GetComponentsInChildren<UIToggle>(true);
		JewelCount = transform.parent.Find("JewelCount").gameObject.GetComponent<UILabel>();
	}
	
	// Use this for initialization
	void Start () {
        gameMode = 0;
		SetPrefs("CardGameMode", gameMode.ToString());
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnToggleHandler(){
		// UIToggle.current is the toggle that fired the event. Events from toggles turning off are
		// ignored, so only the newly selected mode runs.
		if(!UIToggle.current.value){
			return;
		}
		
		bool createEnabled = true;

        // The round toggles are reset to their first option before the name check, so this runs
        // for every toggle that turns on, including unrecognised names. It matches the "10"
        // written to RoundCount just below.
        RoomToggles[0].Set(true, true);
        RoomToggles[1].Set(false, true);
        RoomToggles[2].Set(false, true);

		SetPrefs("RoundCount", "10");

		switch(UIToggle.current.gameObject.name){
		case "ButtonNormal":
            roomPanelObject.SetActive(true);
            fourPlayerPanelObject.SetActive(true);
            suitPanelObject.SetActive(false);
            fivePlayerPanelObect.SetActive(false);

            sprItemCount.SetActive(true);
            sprNotice.SetActive(true);
            sprCreateButton.SetActive(true);
            sprNotReady.SetActive(false);			
		
			// A length of two means the five-player set is held, so the four-player set is fetched
			// again before three entries are indexed.
			if(playertoggles.Length == 2){
				playertoggles = fourPlayerPanelObject.GetComponentsInChildren<UIToggle>(true);
			}
            playertoggles[0].Set(true, true);
            playertoggles[1].Set(false, true);
            playertoggles[2].Set(false, true);

			gameMode = 0;
			SetPrefs("CardGameMode", gameMode.ToString());
			
			// "-1" marks a suit as not chosen. CreatRoomDlg refuses a six-player room while
			// AddSubSuit is still -1.
			SetPrefs("AddMainSuit", "-1");
			SetPrefs("AddSubSuit", "-1");
			
            SetPrefs("PeopleCount", "2");
			SetPrefs("ManCount", "2");

			// For example, the cost is computed for mode 0, 10 rounds and 2 players, the same
			// defaults just written to prefs.
			JewelCount.text = CalcDiamondForCreate(gameMode, 10, 2).ToString();
			
			break;
			
		case "ButtonSixteen":
            roomPanelObject.SetActive(true);
            suitPanelObject.SetActive(true);
            fivePlayerPanelObect.SetActive(false);
            fourPlayerPanelObject.SetActive(true);

            sprItemCount.SetActive(true);
            sprNotice.SetActive(true);
            sprCreateButton.SetActive(true);
            sprNotReady.SetActive(false);
		
			if(playertoggles.Length == 2){
				playertoggles = fourPlayerPanelObject.GetComponentsInChildren<UIToggle>(true);
			}
			playertoggles[0].Set(true, true);
			playertoggles[1].Set(false, true);
			playertoggles[2].Set(false, true);

            // The suit panel's selection is reset before "3" is stored as the default main suit.
            suitPanelObject.GetComponent<ManageSuit>().ResetSuit();

            gameMode = 5;
            
			SetPrefs("CardGameMode", gameMode.ToString());
			SetPrefs("PeopleCount", "2");
			SetPrefs("ManCount", "2");
			
			SetPrefs("AddMainSuit", "3");
			SetPrefs("AddSubSuit", "-1");
			
			JewelCount.text = CalcDiamondForCreate(gameMode, 10, 2).ToString();
			
			break;
			
		case "ButtonFiveSix":
				roomPanelObject.SetActive(true);
				fourPlayerPanelObject.SetActive(false);
				fivePlayerPanelObect.SetActive(true);
				suitPanelObject.SetActive(true);
				
				sprItemCount.SetActive(true);
				sprNotice.SetActive(true);
				sprCreateButton.SetActive(true);
				sprNotReady.SetActive(false);
			
			 	
				// Five-player mode is stored as 3. CreatRoomDlg derives the same value from a
				// player count of 5 (5 - 2 = 3).
				gameMode = 3;
				SetPrefs("CardGameMode", gameMode.ToString());

				// A length of three means the four-player set is held, so the five-player set is
				// fetched before two entries are indexed.
				if(playertoggles.Length == 3){
					playertoggles = fivePlayerPanelObect.GetComponentsInChildren<UIToggle>(true);
				}
				playertoggles[0].Set(true, true);
				playertoggles[1].Set(false, true);
				
	            SetPrefs("PeopleCount", "5");
				SetPrefs("ManCount", "5");
				
				SetPrefs("AddMainSuit", "3");
				SetPrefs("AddSubSuit", "-1");

				JewelCount.text = CalcDiamondForCreate(gameMode, 10, 5).ToString();
			
			break;
			
		// This mode hides every setting and the create button and shows the not-ready sprite. It
		// leaves the mode and player prefs as they were, though RoundCount was already set to 10
		// above.
		case "ButtonRussiaRullet":
				roomPanelObject.SetActive(false);
				fourPlayerPanelObject.SetActive(false);
				suitPanelObject.SetActive(false);
				fivePlayerPanelObect.SetActive(false);
				
				sprItemCount.SetActive(false);
				sprNotice.SetActive(false);
				sprCreateButton.SetActive(false);
				sprNotReady.SetActive(true);
				break;
			
		case "ButtonNewFiveSix":
				roomPanelObject.SetActive(false);
				fourPlayerPanelObject.SetActive(false);
				suitPanelObject.SetActive(false);
				fivePlayerPanelObect.SetActive(false);
				
				sprItemCount.SetActive(false);
				sprNotice.SetActive(false);
				sprCreateButton.SetActive(false);
				sprNotReady.SetActive(true);
				break;

		default:
				createEnabled = false;
				break;
		}
		
		if(!createEnabled){
			return;
		}
	}
}
