/*
 * Handles the player-count toggles in the room-creation dialog. It writes PeopleCount and
 * ManCount, then recomputes the diamond cost from the stored round count and mode. Choosing six
 * players switches the suit panel into its six-player state. The shared isChangeSuit flag records
 * that choice, so leaving six later restores the normal suit panel once.
 */
using System;
using UnityEngine;

public class ManagePlayer : BaseGame 
{
	private UILabel JewelCount;
	public int PlayerCount;

	void Awake()
	{
		JewelCount = transform.parent.Find("JewelCount").gameObject.GetComponent<UILabel>();
	}

	// Use this for initialization
	void Start ()
	{
        // Writes the count set on the component as the default before any toggle fires.
        SetPrefs("PeopleCount", PlayerCount.ToString());
        SetPrefs("ManCount", PlayerCount.ToString());

        isChangeSuit = false;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnToggleHandler(){
	    if(!UIToggle.current.value) {
            return;
	    }
		
	    bool createEnabled = true;
		
	    string gameObjectName = UIToggle.current.gameObject.name;
	  	switch(gameObjectName){
			case "Background2Man":
		        PlayerCount = 2;
		        break;
		     case "Background3Man":
		        PlayerCount = 3;
		        break;
		     case "Background4Man":
		        PlayerCount = 4;
		        break;
		     case "Background5Man":
		        PlayerCount = 5;
		        break;
		     case "Background6Man":
		        PlayerCount = 6;
				isChangeSuit = true;
		        break;
		     default:
		        createEnabled = false;
		        break;
		}
		
		if(!createEnabled) return;
		
		SetPrefs("PeopleCount", PlayerCount.ToString());
		SetPrefs("ManCount", PlayerCount.ToString());

		// Reads the RoundCount and CardGameMode prefs written by ManageRoom and CardGameModeProc.
		// int.Parse throws if either is missing or not numeric.
		int roomCount  = int.Parse(GetPrefs("RoundCount"));
		int gameMode   = int.Parse(GetPrefs("CardGameMode"));
		int Diamond    = CalcDiamondForCreate(gameMode, roomCount, PlayerCount);
		
		JewelCount.text = Diamond.ToString();

		if(gameObjectName.Equals("Background6Man")){
			SetSuitPanel(false);
		}else{
			SetSuitPanel(true);
		}
	}
	
	//슈트 설정화면에서 현재인원수에 맞게 슈트를 선택하였을때 선택창 디폴트값으로 만들기 위해 이미 설정되있던 슈트 디폴트로 복원
	private void SetSuitPanel(bool isNormal){
		// The method returns unless six was chosen before. For example, going from 6 to 4 regroups
		// the toggles, resets the suits and clears the flag. Going from 4 to 3 afterwards returns
		// here.
		if(!isChangeSuit){
			return;
		}
		GameObject manageSuitPanel = transform.parent.Find("SuitPanel").gameObject; 
		UIToggle[] suittoggles     = manageSuitPanel.GetComponentsInChildren<UIToggle>();
		for (int i=0; i<suittoggles.Length; i++){
			if(isNormal){
				// Group 5 puts all suit toggles in one NGUI radio group so only one stays on.
				// Group 0 takes them out of any group, so several can be on at once, as the
				// six-player suit choice needs.
				suittoggles[i].group = 5;
			}else{
				suittoggles[i].group = 0;
			}
		}
		if(isNormal){
			manageSuitPanel.GetComponent<ManageSuit>().ResetSuit();
	        isChangeSuit = false;
		}else{
			manageSuitPanel.GetComponent<ManageSuit>().SetSixPlayerSuit();
		}
	}
}
