/*
 * Defines the shared fields of the card-arranging game screen, plus its Awake and Start setup and
 * two helpers that start or stop a named audio object. Awake creates the per-instance card list
 * and creates the static selected-card list only once. Start fullscreens the window at its current
 * size, registers this object as the BaseGame instance, and stacks the chat panels by depth. It
 * then runs Init only when the stored RestoredStatus is "False", and reads the card count and
 * player count from stored preferences. Last, it collects the player, score and compare panels and
 * lays out the first maxPlayers of them from five- or four-player coordinate tables.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

using Poker.Core;

public partial class CardArrange : BaseGame
{
	AudioSource voiceAudio;
	
    /// <summary>
    /// Holds its state as a string rather than an enum; it starts at "None".
    /// </summary>
    private string curMachineGunShootingState = "None";

    private string aniPrefabsName1 = string.Empty;
    private string aniPrefabsName2 = string.Empty;

    private bool bAnimationEnded = true;

    /// <summary>
    /// Static, so one list is shared by every CardArrange instance and outlives any one of them;
    /// Awake allocates it only when it is still null.
    /// </summary>
    [HideInInspector] public static List<GameObject> newSelectedCardList;

    public GameObject[] playerPanels;

    public GameObject[] playerInfoPanels;

    public List<GameObject> CardList;


   
    public GameObject MenuDlgObject;
    public GameObject[] CompareCardPanelList;

    public UIPanel TimeCounterPanel;
    public UISprite lblPleasePlay;
    public UISprite lblStartCompareCard;
    
    public GameObject[] AgreePanelInfos;

    public UILabel RoomCloseTimeLabel;
   
    public UISprite MenuShowSprite;
    public UISprite MenuHideSprite;

    public GameObject GamePlayBackgroundPanel;
    private GamePlayBackground objGamePlayBackground;

    public GameObject ReadyButton;
    public GameObject WeChatButton;
    public GameObject MyReadyLabel;
    public GameObject RoomCloseButton;
   
    public UILabel lblTimeCounter;
    public UIPanel ResultPanel;
    public GameObject CloseFailedPanelObj;
    public GameObject[] GroupCardButtons;
    public GameObject MachineGunPanel;
    public GameObject KillKillKillLabel;
   
    public GameObject GotoDaTingButton;
    public UILabel RequestSentUserLabel;
    public GameObject RoomCloseOKButton;
    public GameObject RoomCloseCancelButton;
    public UISprite PanClose1;
    public UISprite PanClose2;
    public UISprite PanClose3;

    public UIPanel arrangPanel;

    public UIPanel ChattingPanel;

    public GameObject GameAllResultButton;
    public GameObject ThisGameEndButton;
    public GameObject FiveButton;
    private int curTwoCardIndex;
    private int curTwoTwoCardIndex;
    private int curThreeCardIndex;
    private int curStraightCardIndex;
    private int curFlashCardIndex;
    private int cur3Card2CardIndex;
    private int curFourCardIndex;
    private int curStraightFlashCardIndex;
    private int curFiveCardIndex;

	private List<int> cardIndexList;
    private List<int> sortedCardIndexList;
    private List<int> sortedCardIndexList_ForStraight;     
	
	private List<int> CardIndexListTemp;
    private List<int> CardIndexListTemp_Idx;
	
	private List<int> selectedAllCards;
    
    private List<int> selectedCards_1;
    private List<int> selectedCards_2;
    private List<int> selectedCards_3;

    private int PlayerCount;	
	
	/// <summary>
	/// Static, so its contents are not reset when a new CardArrange instance starts.
	/// </summary>
	private static List<string> PlayerNameList;
    
    
   /// <summary>
   /// Six per-player lists are declared alongside the combined list, matching the six score panels
   /// that Start looks up.
   /// </summary>
   private List<List<int>> AllPlayerScores;    
   private List<int> Player1_Scores;
   private List<int> Player2_Scores;
   private List<int> Player3_Scores;
   private List<int> Player4_Scores;
   private List<int> Player5_Scores;
   private List<int> Player6_Scores;

   /// <summary>
   /// Same six-player layout as the score lists, holding POKERSCORE values from Poker.Core instead
   /// of ints.
   /// </summary>
   private List<List<Poker.Core.Poker.POKERSCORE>> AllPlayerScoreMode;
   private List<Poker.Core.Poker.POKERSCORE> Player1_ScoreMode;
   private List<Poker.Core.Poker.POKERSCORE> Player2_ScoreMode;
   private List<Poker.Core.Poker.POKERSCORE> Player3_ScoreMode;
   private List<Poker.Core.Poker.POKERSCORE> Player4_ScoreMode;
   private List<Poker.Core.Poker.POKERSCORE> Player5_ScoreMode;
   private List<Poker.Core.Poker.POKERSCORE> Player6_ScoreMode;

   private List<int> AllScores;
   /// <summary>
   /// Static, unlike AllScores, so these values stay alive across instances of this class.
   /// </summary>
   private static List<int> AllScoresForFinalResultPanel;
   
   private List<int> RoundScores;
   private List<int> RoundScoresForPlayerPanel;
    
    
   private List<int> selectedCardsNumber_1;
   private List<int> selectedCardsNumber_2;
   private List<int> selectedCardsNumber_3;

   
   private List<int> selectedCardsNumber_0_1;
   private List<int> selectedCardsNumber_0_2;
   private List<int> selectedCardsNumber_0_3;

    private List<int> selectedCardsNumber_1_1;
   private List<int> selectedCardsNumber_1_2;
   private List<int> selectedCardsNumber_1_3;

    private List<int> selectedCardsNumber_2_1;
   private List<int> selectedCardsNumber_2_2;
   private List<int> selectedCardsNumber_2_3;

    private List<int> selectedCardsNumber_3_1;
   private List<int> selectedCardsNumber_3_2;
   private List<int> selectedCardsNumber_3_3;

    private List<int> selectedCardsNumber_4_1;
   private List<int> selectedCardsNumber_4_2;
   private List<int> selectedCardsNumber_4_3;

    private List<int> selectedCardsNumber_5_1;
   private List<int> selectedCardsNumber_5_2;
   private List<int> selectedCardsNumber_5_3;

   /// <summary>
   /// Each entry of these List&lt;List&lt;int&gt;&gt; fields is itself a list of ints; the _Idx
   /// fields below repeat the same names with an _Idx suffix.
   /// </summary>
   private List<List<int>> TwoCard;
   private List<List<int>> TwoTwoCard;
   private List<List<int>> ThreeCard;
   private List<List<int>> StraightCard;
   private List<List<int>> FlashCard;
   private List<List<int>> ThreeTwoCard;
   private List<List<int>> FourCard;
   private List<List<int>> StraightFlashCard;
   private List<List<int>> FiveCard;

    /// <summary>
    /// The _1 set declares only the Two and Three kinds, while the _2 and _3 sets below declare all
    /// nine kinds.
    /// </summary>
    private List<List<int>> TwoCard_1;
   private List<List<int>> ThreeCard_1;

    private List<List<int>> TwoCard_2;
   private List<List<int>> TwoTwoCard_2;
   private List<List<int>> ThreeCard_2;
   private List<List<int>> StraightCard_2;
   private List<List<int>> FlashCard_2;
   private List<List<int>> ThreeTwoCard_2;
   private List<List<int>> FourCard_2;
   private List<List<int>> StraightFlashCard_2;
   private List<List<int>> FiveCard_2;

    private List<List<int>> TwoCard_3;
   private List<List<int>> TwoTwoCard_3;
   private List<List<int>> ThreeCard_3;
   private List<List<int>> StraightCard_3;
   private List<List<int>> FlashCard_3;
   private List<List<int>> ThreeTwoCard_3;
   private List<List<int>> FourCard_3;
   private List<List<int>> StraightFlashCard_3;
   private List<List<int>> FiveCard_3;

   private List<List<int>> TwoCard_Idx;
   private List<List<int>> TwoTwoCard_Idx;
   private List<List<int>> ThreeCard_Idx;
   private List<List<int>> StraightCard_Idx;
   private List<List<int>> FlashCard_Idx;
   private List<List<int>> ThreeTwoCard_Idx;
   private List<List<int>> FourCard_Idx;
   private List<List<int>> StraightFlashCard_Idx;
   private List<List<int>> FiveCard_Idx;

    private List<List<int>> TwoCard_1_Idx;
   private List<List<int>> ThreeCard_1_Idx;

    private List<List<int>> TwoCard_2_Idx;
   private List<List<int>> TwoTwoCard_2_Idx;
   private List<List<int>> ThreeCard_2_Idx;
   private List<List<int>> StraightCard_2_Idx;
   private List<List<int>> FlashCard_2_Idx;
   private List<List<int>> ThreeTwoCard_2_Idx;
   private List<List<int>> FourCard_2_Idx;
   private List<List<int>> StraightFlashCard_2_Idx;
   private List<List<int>> FiveCard_2_Idx;

    private List<List<int>> TwoCard_3_Idx;
   private List<List<int>> TwoTwoCard_3_Idx;
   private List<List<int>> ThreeCard_3_Idx;
   private List<List<int>> StraightCard_3_Idx;
   private List<List<int>> FlashCard_3_Idx;
   private List<List<int>> ThreeTwoCard_3_Idx;
   private List<List<int>> FourCard_3_Idx;
   private List<List<int>> StraightFlashCard_3_Idx;
   private List<List<int>> FiveCard_3_Idx;

   /// <summary>
   /// Three levels of nesting: a list of entries, each a list of int lists.
   /// </summary>
   private List<List<List<int>>> AllGroups1;
   private List<List<List<int>>> AllGroups2;
   private List<List<List<int>>> AllGroups3;
   
    private UIPanel SpecialCardAlertPanel;
    
    private UIPanel cardPanel;
      
    private UISprite Word_Ready;
    
	public GameObject objChatMsg;
	public UIPanel ChatArea;
	public UIPanel Scrollview;
	private int IdxRow;
    
    private GameObject ThisGameResultObject;

    private List<UISprite> CreaterRoundSpriteList;
    private List<UISprite> CreaterAllSpriteList;
    
  
    private UISprite btnCancel1;
    private UISprite btnCancel2;
    private UISprite btnCancel3;
    private UISprite btnWithDrawCard;
    private UISprite btnThrowCard;
    private UISprite txtErrorSentence;

    public UISprite BackToDaTing;

	private UILabel lblCurRoundNumber;
	

    private UIPanel RoomCloseAlertPanel;

    private UILabel playerMessageLabel;

    UISprite playerEmoticSprite;

    GameObject GunRotatingAniObj;
    private GameObject GunShootingAniObj;

    private List<GameObject> BulletsHoleObjs;

    UIPanel curShootingAniPanel;
    /// <summary>
    /// String-valued state that starts at "ShootingAniReady".
    /// </summary>
    string ShootingAniState = "ShootingAniReady";
    /// <summary>
    /// Starts at -1, which is outside the index range of any list.
    /// </summary>
    int bulletPanelIdx = -1;

    GameObject MachineGunAniObj;
    GameObject MachineGunBulletObj1;
    GameObject MachineGunBulletObj2;
    GameObject MachineGunBulletObj3;
    GameObject MachineGunBulletObj4;
    GameObject MachineGunBulletObj5;
    private string curMachinGunShooterName;

    /// <summary>
    /// Static, so it is shared across instances like newSelectedCardList.
    /// </summary>
    static List<int> PanelIndexToShoot_MachineGun;

    List<int> PlayersToShoot;
    List<int> PlayersToBeBeaton;

    public UIPanel Emotic;
	public UIPanel EmoticScroll;
    
	int nGunFireAniCount;
    int nLastGunFireAniNumber;

    int myIdxInPlayerList;

    float widthCard;

    List<float> oldPosition;
    List<float> panXPositions;
    List<float> panYPositions;
    List<float> panCardOffSet;

    List<float> player1PanelPosition;
    List<float> player2PanelPosition;
    List<float> player3PanelPosition;
    List<float> player4PanelPosition;
    List<float> player5PanelPosition;
    List<float> player6PanelPosition;
    

    bool bRoomCloseStateAtLast = false;

    GameObject oneCard;

    private bool specialCardExist = false;
	
	static int nRemainedRoomCloseTime;
    
    bool bAutoCard = false;

    

    List<int> bulletKindArray;

    /// <summary>
    /// x and default_x start at the same value, so x can be set back to default_x after it changes.
    /// </summary>
    float x = -336f;
    float default_x = -336f;
    float y = -170f;

    bool bDIsplayedBullet = false;

    int CurAgreePlayerCount;

	static bool m_bTouchedThisGameEnd = false;
	
	static List<int> m_sSpecialCardPlayers;
	
	/// <summary>
	/// GameObject.Find only finds active objects, so an active object named snd that has an
	/// AudioSource must exist, or the GetComponent call runs on null and throws.
	/// </summary>
	void StartBackMusic(string snd){
        GameObject.Find(snd).GetComponent<AudioSource>().Play();
    }
    /// <summary>
    /// Has the same precondition as StartBackMusic: the named object must be active and carry an
    /// AudioSource.
    /// </summary>
    void StopBackMusic(string snd){
        GameObject.Find(snd).GetComponent<AudioSource>().Stop();
    }
    
    /// <summary>
    /// Unity calls Awake before Start. CardList is replaced for every instance, but the static
    /// selected list is created only on the first run, so later instances keep whatever it already
    /// holds.
    /// </summary>
    void Awake ()
    {
        CardList = new List<GameObject>();

        if(CardArrange.newSelectedCardList == null)
            CardArrange.newSelectedCardList = new List<GameObject>();
    }

    /// <summary>
    /// Both limits are set in Start from stored preferences before any panel loop uses them.
    /// </summary>
    int maxCardCount;
    int maxPlayers;

    bool m_bStartFlag = false;
    private List<GameObject> AllPlayerList;
    
    
    private List<GameObject> PlayerRoundScoreObjList;
    private List<GameObject> PlayerAllScoreObjList;

    GamePlayBackground gpBackground;
    
    int nFiveCardTouchCount;
    /// <summary>
    /// The order matters: maxPlayers must be read before the player and score panel loops, because
    /// both loops index arrays by it.
    /// </summary>
    void Start()
    {

        // Passing the current width and height keeps the resolution unchanged and only forces
        // fullscreen mode.
        Screen.SetResolution(Screen.width, Screen.height, true);

        BaseGame.bLoginScene = false;

        // Stores this object in BaseGame's static instance field, so code that reads
        // BaseGame._gameInstance reaches this screen.
        BaseGame._gameInstance = this;

        
        // NGUI draws panels with a higher depth over those with a lower one, so ChattingPanel (-1)
        // sits on top and Emotic (-5) at the bottom.
        ChattingPanel.depth = -1;
        ChatArea.depth = -2;
        Scrollview.depth = -3;
        EmoticScroll.depth = -4;
        Emotic.depth = -5;
        
        // The comparison is an exact string match: only "False" calls Init, and any other stored
        // string skips it.
        if (GetPrefs("RestoredStatus") == "False")
        {            
            Init();
        }
        

        // int.Parse throws a FormatException when the stored text is not an integer. For example,
        // mode "5" gives maxCardCount 16, and any other number such as "3" gives 13.
        int cardGameMode = int.Parse(GetPrefs("CardGameMode"));

		if (cardGameMode == 5)
		{
			maxCardCount = 16;
		}
		else 
		{
			maxCardCount = 13;
		}

		// ManCount also bounds the loop below, so gpBackground.playerPanels must hold at least
		// maxPlayers entries.
		maxPlayers = int.Parse(GetPrefs("ManCount"));
        
        // Walks two parents up to the shared root, then finds the first GamePlayBackground under
        // its BackgroundPanel child.
        gpBackground = gameObject.transform.parent.parent.Find("BackgroundPanel").gameObject.GetComponentInChildren<GamePlayBackground>();
        AllPlayerList = new List<GameObject>();

        for (int idx = 0; idx < maxPlayers; idx++)
        {
            this.AllPlayerList.Add(gpBackground.playerPanels[idx]);
        }

        CreaterRoundSpriteList = new List<UISprite>();
        CreaterAllSpriteList = new List<UISprite>();

        PlayerRoundScoreObjList = new List<GameObject>();
        PlayerAllScoreObjList = new List<GameObject>();
        // ScorePanel is looked up under the same root as BackgroundPanel, and its six player
        // panels are fetched by fixed names.
        ThisGameResultObject = gameObject.transform.parent.parent.Find("ScorePanel").gameObject;

        // All six round-score and all-score panels are added whatever maxPlayers is. The loop
        // below touches only the first maxPlayers entries, so a ManCount above 6 would index past
        // the end.
        PlayerRoundScoreObjList.Add(ThisGameResultObject.transform.Find("Player1_Score_Panel").gameObject);
        PlayerRoundScoreObjList.Add(ThisGameResultObject.transform.Find("Player2_Score_Panel").gameObject);
        PlayerRoundScoreObjList.Add(ThisGameResultObject.transform.Find("Player3_Score_Panel").gameObject);
        PlayerRoundScoreObjList.Add(ThisGameResultObject.transform.Find("Player4_Score_Panel").gameObject);
        PlayerRoundScoreObjList.Add(ThisGameResultObject.transform.Find("Player5_Score_Panel").gameObject);
        PlayerRoundScoreObjList.Add(ThisGameResultObject.transform.Find("Player6_Score_Panel").gameObject);

        PlayerAllScoreObjList.Add(ResultPanel.transform.Find("Player1_AllScore_Panel").gameObject);
        PlayerAllScoreObjList.Add(ResultPanel.transform.Find("Player2_AllScore_Panel").gameObject);
        PlayerAllScoreObjList.Add(ResultPanel.transform.Find("Player3_AllScore_Panel").gameObject);
        PlayerAllScoreObjList.Add(ResultPanel.transform.Find("Player4_AllScore_Panel").gameObject);
        PlayerAllScoreObjList.Add(ResultPanel.transform.Find("Player5_AllScore_Panel").gameObject);
        PlayerAllScoreObjList.Add(ResultPanel.transform.Find("Player6_AllScore_Panel").gameObject);

        // For 5 or 6 players, row i of the Five* tables supplies x and y. For example, maxPlayers
        // 4 uses rows 0 to 3 of the Four* tables. Five-player all-score panels are also squeezed
        // to 0.85 of their width.
        for (int i = 0; i < maxPlayers; i++ )
        {
            if (maxPlayers == 5 || maxPlayers == 6)
            {
                PlayerRoundScoreObjList[i].transform.localPosition = new Vector3(Common.FivePlayerRoundScorePoints[i, 0], Common.FivePlayerRoundScorePoints[i, 1], 0);
                PlayerAllScoreObjList[i].transform.localPosition = new Vector3(Common.FivePlayerAllScorePanelPoints[i, 0], Common.FivePlayerAllScorePanelPoints[i, 1], 0);
                PlayerAllScoreObjList[i].transform.localScale = new Vector3(0.85f, 1f, 0);

                // CompareCardPanelList is indexed by the same i, so it must have at least
                // maxPlayers entries.
                CompareCardPanelList[i].transform.localPosition = new Vector3(Common.FivePlayerComparePanelPoints[i, 0], Common.FivePlayerComparePanelPoints[i, 1], 0);
            }
            else
            {
                PlayerRoundScoreObjList[i].transform.localPosition = new Vector3(Common.FourPlayerRoundScorePoints[i, 0], Common.FourPlayerRoundScorePoints[i, 1], 0);
                PlayerAllScoreObjList[i].transform.localPosition = new Vector3(Common.FourPlayerAllScorePanelPoints[i, 0], Common.FourPlayerAllScorePanelPoints[i, 1], 0);
                PlayerAllScoreObjList[i].transform.localScale = new Vector3(1f, 1f, 0);

                CompareCardPanelList[i].transform.localPosition = new Vector3(Common.FourPlayerComparePanelPoints[i, 0], Common.FourPlayerComparePanelPoints[i, 1], 0);
            }
            // Each panel's Creater sprite is hidden at first, and both sprite lists stay aligned
            // with the player index i.
            CreaterRoundSpriteList.Add(PlayerRoundScoreObjList[i].transform.Find("Creater").gameObject.GetComponent<UISprite>());
            CreaterRoundSpriteList[i].gameObject.SetActive(false);
            CreaterAllSpriteList.Add(PlayerAllScoreObjList[i].transform.Find("Creater").gameObject.GetComponent<UISprite>());
            CreaterAllSpriteList[i].gameObject.SetActive(false);
        }
    }

    private AudioSource audioSource;
    private string soundPath;

    float nWidth;
    Sprite scoreModeSprite;
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    private string scoreModeSpritePath = string.Empty;
}
