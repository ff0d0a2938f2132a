/*
 * Handles the round-count toggles (10, 20 or 30). It writes RoundCount and recomputes the diamond
 * cost using the stored ManCount and CardGameMode. Start writes 10 as the default.
 */
using UnityEngine;

public class ManageRoom : BaseGame {

	private UILabel JewelCount;
	
	int roomCount;

	void Awake()
	{
		JewelCount = gameObject.transform.parent.Find("JewelCount").gameObject.GetComponent<UILabel>();
	}	
	
	// Use this for initialization
	void Start () {
        roomCount = 10;  

		SetPrefs("RoundCount", "10");
	}

    public void OnToggleHandler(){
        if(!UIToggle.current.value)
            return;
        
        bool createEnabled = true;
        
        switch(UIToggle.current.gameObject.name){
	        case "Background10":
		        roomCount = 10;
		        break;
		     case "Background20":
		        roomCount = 20;
		        break;
		     case "Background30":
		        roomCount = 30;
		        break;
		     default:
		        createEnabled = false;
		        break;
        }
        
        if(!createEnabled) return;
        
        SetPrefs("RoundCount", roomCount.ToString());

        // For example, choosing 20 rounds with ManCount 5 and mode 3 shows CalcDiamondForCreate(3,
        // 20, 5).
        int playerCount = int.Parse(GetPrefs("ManCount"));
        int gameMode    = int.Parse(GetPrefs("CardGameMode"));
        int Diamond     = CalcDiamondForCreate(gameMode, roomCount, playerCount);

        JewelCount.text = Diamond.ToString();
    }
}
