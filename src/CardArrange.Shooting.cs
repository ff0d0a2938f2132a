/*
 * Runs the end-of-round presentation of a card game from round data stored as JSON in the
 * "RoomAllData" pref. GettingRoundResult parses that data into shared per-seat lists of scores,
 * score modes and card numbers, with the local player always at seat 0. StartAniAfterSpecialCard
 * either shows the result at once or starts ShootingAnimationStart, which plays one gun animation
 * per shooter-target pair by polling ShootingAniState every 0.3 s. Once the shots are done, a
 * machine-gun animation may start, or EnableTweenScale flips the cards of special-hand seats, or
 * DisplayThisGameResult runs directly. DisplayThisGameResult fills the result rows and sets the
 * end-of-game buttons.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Collections.Generic;
using poker;
using poker.Core.Packet;
using Poker.Core.Poker;

public partial class CardArrange : BaseGame
{
    #region -> Shooting Animation
    // 2019_10_14 - 총 쏘는 애니메이션 코틀틴 메서드(카드 뒤집기가 끝난 후)
    IEnumerator ShootingAnimationStart()
    {
        // 2019_10_24 - 총을 쏘는 사람과 맞는 사람의 Panel Index를 얻기 위함
        string AllPlayersInfo = GetPrefs("RoomAllData");
        // Shooters and targets are mapped to panels by matching each panel's UserName label text
        // against the nicknames in this round data, so those labels must already show the same
        // nicknames the server sends.
        RoundInfo newRoundInfo = JsonUnity.JsonUnityDecode<RoundInfo>(AllPlayersInfo);
        // 2019_10_24

        // 여기서도 마찬가지로 해주어야 한다. 따라서 미리 파라메터에 들어가야할 초기에 누가 총을 쏘는지
        // 누구와 함께 하는지 정보가 들어와야 한다.
        // 인자로는 + 총 구의 회전 각도값, 총 구의 회전 각도 값을 위한 애니메이션 오브젝트 풀의 인덱스
        int panIdxToShoot = 0, panIdxToBeBeaton = -1; // These are Index which is child name in character's panel 

        // 2019_10_24 - 총 쏘는 사람
        for(int i=0; i< newRoundInfo.playtable.playerList.Count; i++)
        {
            // 2019_10_24 - 총을 쏘는 사람의 Panel Index를 얻기 위함
            for (int j = 0; j < PlayerCount; j++)
            {
                //자기 자신
                var name = AllPlayerList[j].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                // If no panel label matches this player's nickname, panIdxToShoot keeps the value
                // from the previous player (0 for the first), so that player's shots come from
                // that panel.
                if (name.text == newRoundInfo.playtable.playerList[i].nickName) panIdxToShoot = j;
            }
            // Each name in targetPlayerList gets its own shot, and each shot plays to completion
            // before the next target or shooter is handled.
            for (int k=0; k<newRoundInfo.playtable.playerList[i].targetPlayerList.Count; k++)
            {
                for (int j = 0; j < PlayerCount; j++)
                {
                    var tname = AllPlayerList[j].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                    // panIdxToBeBeaton is not reset between targets, so the -1 check below skips
                    // shots only until some target name has matched a panel.
                    if (tname.text == newRoundInfo.playtable.playerList[i].targetPlayerList[k]) panIdxToBeBeaton = j;
                }
                if (panIdxToBeBeaton != -1)
                {
                    // bEndWhile delays cleanup to the next loop pass. A finished shot therefore
                    // waits 0.3 s twice, 0.6 s in all, before the bullet object is destroyed and
                    // the panel is hidden.
                    System.Boolean bEndWhile = false;
                    // 상태 체크 방식으로 바꿔서, 진행 상황 100%일 때 끝내는 방식임
                    while (true)
                    {
                        if (bEndWhile == true)
                        {
                            // Cleanup looks up the shooter's AniPanel again from panIdxToShoot and
                            // deactivates it. Only GunShootingAniObj is destroyed; the rotating
                            // gun object is just hidden along with its parent panel.
                            bAnimationEnded = true;
                            bDIsplayedBullet = false;
                            DestroyObject(GunShootingAniObj);         // 총알 날라가는 애니메이션, 마지막에 파괴해준다.
                            curShootingAniPanel = AllPlayerList[panIdxToShoot].transform.Find("AniPanel").gameObject.GetComponent<UIPanel>();
                            curShootingAniPanel.gameObject.SetActive(false);
                            break;
                        }
                        else
                        {
                            // Only two states move the loop forward: Ready starts a shot and
                            // Finished ends it. Any other value, including the progressing value
                            // set here, just waits another 0.3 s, so other code must set
                            // ShootingAniState to "ShootingAniFinished" for this coroutine to
                            // leave the loop.
                            if (ShootingAniState == "ShootingAniReady")
                            {
                                ShootingAniState = "ShootingAniProgreessing";

                                // GettingGunPrefabsName sets aniPrefabsName1 from the shooter and
                                // target seats. A seat pair it does not list keeps the names from
                                // the previous shot.
                                GettingGunPrefabsName(panIdxToShoot, panIdxToBeBeaton);
                                // bulletPanelIdx is shared state that holds the target panel of
                                // the current shot.
                                bulletPanelIdx = panIdxToBeBeaton;
                                curShootingAniPanel = AllPlayerList[panIdxToShoot].transform.Find("AniPanel").gameObject.GetComponent<UIPanel>();
                                curShootingAniPanel.gameObject.SetActive(true);
                                // The rotating gun is created at the origin of the shooter's
                                // AniPanel, as a child of that panel.
                                GunRotatingAniObj = AddPrefabsForGun(aniPrefabsName1, new Vector3(0f, 0f), curShootingAniPanel.transform);

                                // 2019_11_18 -> Gun Fire Sound On/Off
                                if (GetPrefs("effectmusic") == "on")
                                {
                                    // The mute flag is set again on the AniPanel's AudioSource for
                                    // every shot, so a change to the effectmusic pref applies from
                                    // the next shot on. Any value other than "on" mutes the sound.
                                    AudioSource audio = curShootingAniPanel.gameObject.GetComponent<AudioSource>();
                                    audio.mute = false;
                                }
                                else
                                {
                                    AudioSource audio = curShootingAniPanel.gameObject.GetComponent<AudioSource>();
                                    audio.mute = true;
                                }
                                // ~
                            }
                            else if (ShootingAniState == "ShootingAniFinished")
                            {
                                // Resetting to Ready here lets the next target's shot start on the
                                // first pass of its own loop.
                                ShootingAniState = "ShootingAniReady";
                                bEndWhile = true;
                                WaitForSeconds ws1 = new WaitForSeconds(0.3f);
                                yield return ws1;
                            }
                        }
                        // Every pass waits 0.3 s, including the pass that starts a shot, so a
                        // change to ShootingAniState is seen up to about 0.3 s later.
                        WaitForSeconds ws = new WaitForSeconds(0.3f);       // 0.3초에 한번씩 위의 코드 실행
                        yield return ws;
                    }
                }
            }
        }
        // The machine-gun check runs only after every single shot above has finished.
        bool bExistToShoot = false;
        // With at least four players, a player whose target list holds maxPlayers - 1 names
        // triggers the machine-gun animation. For example, when maxPlayers is 4, that player has 3
        // targets.
        if (newRoundInfo.playtable.playerList.Count >= 4)
        {
            for(int i=0; i< maxPlayers; i++)
            {
                if (newRoundInfo.playtable.playerList[i].targetPlayerList.Count == (maxPlayers-1))
                {
                    bExistToShoot = true;
                    // curMachineGunShootingState and KillKillKillLabel are shared state for the
                    // machine-gun sequence. On this path the method starts neither the result
                    // display nor the special-card flip.
                    curMachineGunShootingState = "Start_Coming_MachineGun";
                    KillKillKillLabel.SetActive(true);
                    MachineGunAniObj = AddPrefabsForGun("ComingMachineGun", new Vector3(0f, 0f), MachineGunPanel.transform);

                    // 2019_11_18 -> Gun Fire Sound On/Off
                    if (GetPrefs("effectmusic") == "on")
                    {
                        AudioSource audio = MachineGunAniObj.gameObject.GetComponent<AudioSource>();
                        audio.mute = false;
                    }
                    else
                    {
                        AudioSource audio = MachineGunAniObj.gameObject.GetComponent<AudioSource>();
                        audio.mute = true;
                    }
                    // ~
                }
            }
        }
        // An empty score list marks a seat with a special hand, because GettingRoundResult adds
        // row scores only for players whose specialScore is 0.
        if (bExistToShoot == false)
        {
            bool bExistSpecialCard = false;
            for (int i = 0; i < PlayerCount; i++)
            {
                if (AllPlayerScores[i].Count == 0)
                {
                    bExistSpecialCard = true;
                }
            }
            // With no special hand the result shows at once. Otherwise EnableTweenScale flips
            // those hands first and then shows the result itself.
            if (bExistSpecialCard == false)
            {
                ReadyButton.SetActive(false);
                DisplayThisGameResult();
            }
            else
                StartCoroutine("EnableTweenScale");
        }
        // StopCoroutine with a name stops every coroutine started on this behaviour with that
        // string, which is why StartAniAfterSpecialCard starts this coroutine by name.
        StopCoroutine("ShootingAnimationStart");
    }
    #endregion -> Shooting Animation ~


    #region -> Card Flipping Animation
    /// <summary>
    /// Flips the cards of each special-hand seat, one seat at a time and 0.8 s apart, then disables
    /// the flip tweens on every compare panel and shows the round result.
    /// </summary>
    IEnumerator EnableTweenScale()
    {
        // Child names are row_column: three cards in row 1 and five each in rows 2 and 3, 13 in
        // all, which is why the loops below run to 13.
        List<string> compareCardNameArray = new List<string>();
        {
            compareCardNameArray.Add("1_1");
            compareCardNameArray.Add("1_2");
            compareCardNameArray.Add("1_3");
            compareCardNameArray.Add("2_1");
            compareCardNameArray.Add("2_2");
            compareCardNameArray.Add("2_3");
            compareCardNameArray.Add("2_4");
            compareCardNameArray.Add("2_5");
            compareCardNameArray.Add("3_1");
            compareCardNameArray.Add("3_2");
            compareCardNameArray.Add("3_3");
            compareCardNameArray.Add("3_4");
            compareCardNameArray.Add("3_5");
        }

        // Special Card 조각 초기화.
        {
            int specialCardPlayerCount = 0;
            for(int i=0; i<PlayerCount; i++)
            {
                if (AllPlayerScores[i].Count == 0)
                    specialCardPlayerCount++;
            }
            // A single WaitForSeconds is reused, and the wait follows every seat the loop visits,
            // whether or not that seat is special.
            WaitForSeconds delaySeconds = new WaitForSeconds(0.8f);
            int nIndex = 0;
            // Walks the seated panels and stops early once every special player has been flipped.
            for (int nPlayerIdx = 0; nPlayerIdx < PlayerCount; nPlayerIdx++)
            {
                // Example: with four seats and only seat 1 special, seats 0 and 1 each wait 0.8 s
                // and the loop breaks at seat 2, for 1.6 s in all.
                if (nIndex == specialCardPlayerCount) break;
                if (AllPlayerScores[nPlayerIdx].Count == 0)
                {
                    for (int nCardIdx = 0; nCardIdx < 13; nCardIdx++)
                    {
                        GameObject CurObject = CompareCardPanelList[nPlayerIdx].transform.Find(compareCardNameArray[nCardIdx]).gameObject;
                        // Each card object must carry at least two TweenScale components, and both
                        // are reset and enabled together.
                        TweenScale[] CurTweenScaleArray = CurObject.GetComponents<TweenScale>();
                        // FlippingSpecialCard is attached to all 13 cards. It redraws every
                        // special seat from the shared lists, so calling it again produces the
                        // same display.
                        SetActionFinishedEvent(CurObject, "FlippingSpecialCard");     // 카드 뒤집기가 끝나고 나서 화면에 점수가 나오게

                        // 기존 카드 번호가 이미 표시되어 있다면(2번 이상 들어갔을 경우) 초기화를 해주기 위한 코드
                        CurTweenScaleArray[0].ResetToBeginning();
                        CurTweenScaleArray[1].ResetToBeginning();
                        CurTweenScaleArray[0].enabled = true;
                        CurTweenScaleArray[1].enabled = true;
                    }
                    nIndex++;
                }
                yield return delaySeconds;
            }
        }
        
        #region -> 초기화 코드.
        // All Common.MaxGamePlayerCount panels are reset, not only the seated ones, so
        // CompareCardPanelList must hold that many panels, each with all 13 card children.
        for (int nPlayerIdx = 0; nPlayerIdx < Common.MaxGamePlayerCount; nPlayerIdx++)
        {
            for (int i = 0; i < 13; i++)
            {
                GameObject CurObject2 = CompareCardPanelList[nPlayerIdx].transform.Find(compareCardNameArray[i]).gameObject;
                TweenScale[] CurTweenScaleArray2 = CurObject2.GetComponents<TweenScale>();
                CurTweenScaleArray2[0].enabled = false;
                CurTweenScaleArray2[1].enabled = false;
            }
        }
        #endregion

        // The result shows only after the last visited seat's 0.8 s wait.
        DisplayThisGameResult();
    }


    /// <summary>
    /// Redraws the compare panel of each special-hand seat: it shows one special title, puts the 13
    /// card faces on the panel and shows the round score. Seats with normal hands only have their
    /// special score label hidden.
    /// </summary>
    private void FlippingSpecialCard()
    {
        // int.Parse throws if the PeopleCount pref is not an integer, and nothing in this method
        // catches that.
        PlayerCount = int.Parse(GetPrefs("PeopleCount"));
        // These three lists group the selectedCardsNumber lists by row (three, five and five
        // cards) and are indexed by seat, with seat 0 being the local player.
        List<List<int>> player_0_1 = new List<List<int>>();
        List<List<int>> player_0_2 = new List<List<int>>();
        List<List<int>> player_0_3 = new List<List<int>>();

        player_0_1.Add(selectedCardsNumber_0_1);
        player_0_1.Add(selectedCardsNumber_1_1);
        player_0_1.Add(selectedCardsNumber_2_1);
        player_0_1.Add(selectedCardsNumber_3_1);
        player_0_1.Add(selectedCardsNumber_4_1);
        player_0_1.Add(selectedCardsNumber_5_1);

        player_0_2.Add(selectedCardsNumber_0_2);
        player_0_2.Add(selectedCardsNumber_1_2);
        player_0_2.Add(selectedCardsNumber_2_2);
        player_0_2.Add(selectedCardsNumber_3_2);
        player_0_2.Add(selectedCardsNumber_4_2);
        player_0_2.Add(selectedCardsNumber_5_2);

        player_0_3.Add(selectedCardsNumber_0_3);
        player_0_3.Add(selectedCardsNumber_1_3);
        player_0_3.Add(selectedCardsNumber_2_3);
        player_0_3.Add(selectedCardsNumber_3_3);
        player_0_3.Add(selectedCardsNumber_4_3);
        player_0_3.Add(selectedCardsNumber_5_3);

        // Card numbers index straight into the sprites from this folder, in the order
        // Resources.LoadAll returns them, so PassCard's numbering has to agree with that order.
        Sprite[] sprs = Resources.LoadAll<Sprite>("Res/New/GamePlay/SmallCard");    // 이미지 경로(카드 앞면)
        for (int nPlayerIdx = 0; nPlayerIdx < PlayerCount; nPlayerIdx++)
        {
            if (AllPlayerScores[nPlayerIdx].Count == 0)
            {
                string titleObjectName = string.Empty;
                // 광탈여부, 기리기리, 삥, 백스트레이트, 도스트레이트, 10카드 스트레이트, 트리플, 플러쉬, 마운틴, 풀 스트레이트,
                // 골드 스트레이트, 그린 스트레이트, 블루 스트레이트, 레드 스트레이트
                for(int i=1; i<15; i++)
                {
                    // All 14 titles are hidden first. When the loop ends, titleObjectName is
                    // "SpecialCardTitle_14", and it stays that way for a non-local seat whose name
                    // matches no player.
                    titleObjectName = "SpecialCardTitle_" + i.ToString();

                    UISprite CurTitleObject = CompareCardPanelList[nPlayerIdx].transform.Find(titleObjectName).gameObject.GetComponent<UISprite>();
                    CurTitleObject.gameObject.SetActive(false);
                }
                if (nPlayerIdx == 0)
                {
                    // The local seat takes its title number from the SpecialCardIndex pref rather
                    // than from the round data.
                    titleObjectName = "SpecialCardTitle_" + GetPrefs("SpecialCardIndex");
                }
                else
                {
                    string AllPlayersInfo = GetPrefs("RoomAllData");
                    RoundInfo newRoundInfo = JsonUnity.JsonUnityDecode<RoundInfo>(AllPlayersInfo);

                    var name = playerPanels[nPlayerIdx].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                    int nSpecialTitleIndex = 0;
                    for (int j = 0; j < PlayerCount; j++)
                    {
                        if (name.text == newRoundInfo.playtable.playerList[j].nickName)
                        {
                            // The title number is the int value of specialScoreMode minus 19, so a
                            // mode of 20 shows SpecialCardTitle_1 and a mode of 33 shows
                            // SpecialCardTitle_14.
                            nSpecialTitleIndex = (int)newRoundInfo.playtable.playerList[j].specialScoreMode - 19;
                            titleObjectName = "SpecialCardTitle_" + nSpecialTitleIndex.ToString();
                        }
                    }
                    
                }


                UISprite CurTitleObject_2 = CompareCardPanelList[nPlayerIdx].transform.Find(titleObjectName).gameObject.GetComponent<UISprite>();
                CurTitleObject_2.gameObject.SetActive(true);

                // Only the first 3, 5 and 5 entries of the seat's row lists are shown, and each of
                // those lists must hold at least that many entries.
                CompareCardPanelList[nPlayerIdx].transform.Find("1_1").gameObject.GetComponent<UI2DSprite>().sprite2D = sprs[player_0_1[nPlayerIdx][0]];
                CompareCardPanelList[nPlayerIdx].transform.Find("1_2").gameObject.GetComponent<UI2DSprite>().sprite2D = sprs[player_0_1[nPlayerIdx][1]];
                CompareCardPanelList[nPlayerIdx].transform.Find("1_3").gameObject.GetComponent<UI2DSprite>().sprite2D = sprs[player_0_1[nPlayerIdx][2]];

                CompareCardPanelList[nPlayerIdx].transform.Find("2_1").gameObject.GetComponent<UI2DSprite>().sprite2D = sprs[player_0_2[nPlayerIdx][0]];
                CompareCardPanelList[nPlayerIdx].transform.Find("2_2").gameObject.GetComponent<UI2DSprite>().sprite2D = sprs[player_0_2[nPlayerIdx][1]];
                CompareCardPanelList[nPlayerIdx].transform.Find("2_3").gameObject.GetComponent<UI2DSprite>().sprite2D = sprs[player_0_2[nPlayerIdx][2]];
                CompareCardPanelList[nPlayerIdx].transform.Find("2_4").gameObject.GetComponent<UI2DSprite>().sprite2D = sprs[player_0_2[nPlayerIdx][3]];
                CompareCardPanelList[nPlayerIdx].transform.Find("2_5").gameObject.GetComponent<UI2DSprite>().sprite2D = sprs[player_0_2[nPlayerIdx][4]];

                CompareCardPanelList[nPlayerIdx].transform.Find("3_1").gameObject.GetComponent<UI2DSprite>().sprite2D = sprs[player_0_3[nPlayerIdx][0]];
                CompareCardPanelList[nPlayerIdx].transform.Find("3_2").gameObject.GetComponent<UI2DSprite>().sprite2D = sprs[player_0_3[nPlayerIdx][1]];
                CompareCardPanelList[nPlayerIdx].transform.Find("3_3").gameObject.GetComponent<UI2DSprite>().sprite2D = sprs[player_0_3[nPlayerIdx][2]];
                CompareCardPanelList[nPlayerIdx].transform.Find("3_4").gameObject.GetComponent<UI2DSprite>().sprite2D = sprs[player_0_3[nPlayerIdx][3]];
                CompareCardPanelList[nPlayerIdx].transform.Find("3_5").gameObject.GetComponent<UI2DSprite>().sprite2D = sprs[player_0_3[nPlayerIdx][4]];


                // 2019_09_27 - Special 플레이어들은 몇몇이 될 수 있기 때문에 패널 자체를 지정해야 한다.
                // 또한, 2중리스트 내 8번째 것은 순수점수로서 나타나야 하므로 이것을 가져와야 한다.
                UILabel CurSpecialScoreLabel = CompareCardPanelList[nPlayerIdx].transform.Find("lblSpecialScore").gameObject.GetComponent<UILabel>();
                // If RoundScoresForPlayerPanel is null or too short for this seat, the exception
                // is caught and ignored, and the label keeps its previous text and visibility.
                try
                {
                    CurSpecialScoreLabel.text = RoundScoresForPlayerPanel[nPlayerIdx].ToString();
                    CurSpecialScoreLabel.gameObject.SetActive(true);
                }
                catch (Exception e)
                {
                    string str = e.Message;
                }
            }
            else
            {
                // Seats with normal hands hide lblSpecialScore so that a special score from an
                // earlier call does not stay on screen.
                UILabel CurSpecialScoreLabel = CompareCardPanelList[nPlayerIdx].transform.Find("lblSpecialScore").gameObject.GetComponent<UILabel>();
                CurSpecialScoreLabel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Decides what follows the card reveal: when no player has any target, the result shows at
    /// once; otherwise the shooting coroutine starts.
    /// </summary>
    private void StartAniAfterSpecialCard()
    {
        string AllPlayersInfo = GetPrefs("RoomAllData");
        RoundInfo newRoundInfo = JsonUnity.JsonUnityDecode<RoundInfo>(AllPlayersInfo);

        int targetCount = 0;
        for (int i = 0; i < newRoundInfo.playtable.playerList.Count; i++)
        {
            if (newRoundInfo.playtable.playerList[i].targetPlayerList.Count > 0)
                targetCount++;
        }

        if (targetCount == 0)
        {
            DisplayThisGameResult();
        }
        else
            StartCoroutine("ShootingAnimationStart");
    }

    /// <summary>
    /// Builds an NGUI EventDelegate for methodName on this component, or on targete when one is
    /// given, and adds it to the onFinished list of the object's second TweenScale. The first tween
    /// gets no callback.
    /// </summary>
    public void SetActionFinishedEvent1(GameObject curObject, string methodName, MonoBehaviour targete = null, EventDelegate.Parameter[] paramList = null)
    {
        TweenScale[] tweenScaleArrays = curObject.GetComponents<TweenScale>();
        EventDelegate onEventDelegate;
        if (targete == null)
        {
            onEventDelegate = new EventDelegate(this, methodName);
        }
        else
        {
            onEventDelegate = new EventDelegate(targete, methodName);
        }

        if (paramList != null)
        {
            for (int i = 0; i < paramList.Length; i++)
            {
                // Entries are written by position into the delegate's existing parameters array,
                // so each index i must already exist in that array.
                onEventDelegate.parameters[i] = paramList[i];
            }
        }

        EventDelegate.Add(tweenScaleArrays[1].onFinished, onEventDelegate);
    }

    #endregion


    // 2019_09_10 - 들어온 대상에 대해서 서버에서 점수를 보내왔을 때 그걸 파싱해주어야 한다.
    void GettingRoundResult()
    {
        // Parses the round data into the shared per-seat lists inside a single try block. Any
        // exception stops the filling partway, is swallowed, and leaves the lists partly filled.
        try
        {
            PlayerCount = int.Parse(GetPrefs("PeopleCount"));

            string AllPlayersInfo = GetPrefs("RoomAllData");
            RoundInfo newRoundInfo = JsonUnity.JsonUnityDecode<RoundInfo>(AllPlayersInfo);

            PlayerNameList = new List<string>();
            PlayerNameList.Clear();

            // 2019_09_09 - 서버에서 점수 정보를 받아옴(라운드 점수/전체 점수)
            // AllPlayerScores와 AllScoresForFinalResultPanel의 경우 (자기 자신위치 조절이 아닌,
            //  플레이어 리스트가 입장순으로 들어옴을 이용한 코드임).
            // 직접 서버에 요청한 점수 List<int>값들을 일관적으로 플레이어들의 칸에 대입해줌.
            AllPlayerScores = new List<List<int>>();
            // The six per-player lists are cleared and reused rather than replaced, and
            // AllPlayerScores and AllPlayerScoreMode are rebuilt around those same objects in
            // order, so seat 0 is Player1_Scores.
            Player1_Scores.Clear();
            Player2_Scores.Clear();
            Player3_Scores.Clear();
            Player4_Scores.Clear();
            Player5_Scores.Clear();
            Player6_Scores.Clear();


            AllPlayerScoreMode = new List<List<POKERSCORE>>();
            Player1_ScoreMode.Clear();
            Player2_ScoreMode.Clear();
            Player3_ScoreMode.Clear();
            Player4_ScoreMode.Clear();
            Player5_ScoreMode.Clear();
            Player6_ScoreMode.Clear();
            AllScoresForFinalResultPanel = new List<int>();             // 액면 전체 점수



            AllScores.Clear();
            AllScoresForFinalResultPanel.Clear();
            RoundScores.Clear();            // 액면 점수 즉, 변동 점수
            RoundScoresForPlayerPanel = new List<int>();            // 액면 점수 즉, 변동 점수.
            RoundScoresForPlayerPanel.Clear();

            AllPlayerScores.Add(Player1_Scores);
            AllPlayerScores.Add(Player2_Scores);
            AllPlayerScores.Add(Player3_Scores);
            AllPlayerScores.Add(Player4_Scores);
            AllPlayerScores.Add(Player5_Scores);
            AllPlayerScores.Add(Player6_Scores);



            AllPlayerScoreMode.Add(Player1_ScoreMode);
            AllPlayerScoreMode.Add(Player2_ScoreMode);
            AllPlayerScoreMode.Add(Player3_ScoreMode);
            AllPlayerScoreMode.Add(Player4_ScoreMode);
            AllPlayerScoreMode.Add(Player5_ScoreMode);
            AllPlayerScoreMode.Add(Player6_ScoreMode);
            // Seat 0 is always the local player, found through the NickName pref. A player with a
            // special hand gets no row scores, and that empty list is the special-hand marker the
            // animation code reads.
            for (int i = 0; i < PlayerCount; i++)
            {
                if (newRoundInfo.playtable.playerList[i].nickName == GetPrefs("NickName") && newRoundInfo.playtable.playerList[i].specialScore == 0)
                {
                    AllPlayerScores[0].Add(newRoundInfo.playtable.playerList[i].layerCardList[0].score);
                    AllPlayerScores[0].Add(newRoundInfo.playtable.playerList[i].layerCardList[1].score);
                    AllPlayerScores[0].Add(newRoundInfo.playtable.playerList[i].layerCardList[2].score);

                    AllPlayerScoreMode[0].Add(newRoundInfo.playtable.playerList[i].layerCardList[0].scoreMode);
                    AllPlayerScoreMode[0].Add(newRoundInfo.playtable.playerList[i].layerCardList[1].scoreMode);
                    AllPlayerScoreMode[0].Add(newRoundInfo.playtable.playerList[i].layerCardList[2].scoreMode);
                }
            }

            int nIndex = 0;
            // Other players fill seats 1, 2 and onward in server order, skipping the local player.
            // nIndex also advances for special players, so their seat stays empty instead of
            // shifting the players after them.
            for (int i = 0; i < PlayerCount; i++)
            {     // 서버에서 점수를 보내온거로 순서대로 넣어주기
                if (newRoundInfo.playtable.playerList[i].nickName == GetPrefs("NickName"))
                    continue;

                nIndex++;

                if (newRoundInfo.playtable.playerList[i].specialScore == 0)
                {
                    AllPlayerScores[nIndex].Add(newRoundInfo.playtable.playerList[i].layerCardList[0].score);
                    AllPlayerScores[nIndex].Add(newRoundInfo.playtable.playerList[i].layerCardList[1].score);
                    AllPlayerScores[nIndex].Add(newRoundInfo.playtable.playerList[i].layerCardList[2].score);

                    AllPlayerScoreMode[nIndex].Add(newRoundInfo.playtable.playerList[i].layerCardList[0].scoreMode);
                    AllPlayerScoreMode[nIndex].Add(newRoundInfo.playtable.playerList[i].layerCardList[1].scoreMode);
                    AllPlayerScoreMode[nIndex].Add(newRoundInfo.playtable.playerList[i].layerCardList[2].scoreMode);
                }
            }


            // 스페셜 패가 나왔는지에 대해서 정보 담아둠.
            m_sSpecialCardPlayers = new List<int>();
            // Stores 1-based server-list positions, so DisplayThisGameResult can use List.Find,
            // which returns 0 when nothing matches. Any nonzero specialScore counts here, while
            // specialCardExist below counts only positive values.
            for (int i = 0; i < PlayerCount; i++)
            {
                if (newRoundInfo.playtable.playerList[i].specialScore != 0)
                {
                    m_sSpecialCardPlayers.Add(i + 1);
                }
            }


            // 서버에서 라운드 점수, 전체 점수를 보내온거로 순서대로 넣어주기
            for (int i = 0; i < PlayerCount; i++)
            {
                // RoundScores and AllScores keep server order. RoundScoresForPlayerPanel and
                // AllScoresForFinalResultPanel put the local player first and then the others in
                // server order, which matches the seats. Example: server order [B, Me, C] gives
                // RoundScores [B, Me, C] and RoundScoresForPlayerPanel [Me, B, C].
                RoundScores.Add(newRoundInfo.playtable.playerList[i].roundScore);
                AllScores.Add(newRoundInfo.playtable.playerList[i].playerScore);

                if (newRoundInfo.playtable.playerList[i].nickName == GetPrefs("NickName"))
                {
                    RoundScoresForPlayerPanel.Add(newRoundInfo.playtable.playerList[i].roundScore);
                    AllScoresForFinalResultPanel.Add(newRoundInfo.playtable.playerList[i].playerScore);
                }
            }

            // RoundScores, AllScores는 정보 받아온거 저장하는 것이고(별도 Shooting Animation없음)
            // RoundScoresForPlayerPanel, AllScoresForFinalResultPanel는 정보 받아오고 Shooting Animation 진행해서(LetsSorting 통해서) UI패널에 출력되도록 하는 것임
            for (int i = 0; i < PlayerCount; i++)
            {
                // Cleared at the first player and set by any player with a special hand.
                if (newRoundInfo.playtable.playerList[i].specialScore > 0)
                {
                    // Index 0 is visited first, so the net result is true exactly when some player
                    // has a positive specialScore.
                    specialCardExist = true;
                }
                else if (i == 0)
                {
                    specialCardExist = false;
                }

                if (newRoundInfo.playtable.playerList[i].nickName != GetPrefs("NickName"))
                {
                    RoundScoresForPlayerPanel.Add(newRoundInfo.playtable.playerList[i].roundScore);
                    AllScoresForFinalResultPanel.Add(newRoundInfo.playtable.playerList[i].playerScore);
                }
            }

            // 2019_10_24 - Shooting Animation Variation with Score minus/zero
            List<int> listPlayerForShooting = new List<int>();
            List<int> listBulPlayerForShooting = new List<int>();

            // Shooters and targets are collected only when no player has a special hand, as
            // 1-based server positions: a round score of 0 or more shoots, and a negative one is
            // shot. Example: RoundScores [5, -3, 0] adds 1 and 3 to PlayersToShoot and 2 to
            // PlayersToBeBeaton. This method appends to these lists and does not clear them.
            if (specialCardExist == false)
            {
                for (int i = 0; i < PlayerCount; i++)
                {
                    if (RoundScores[i] >= 0)
                    {
                        PlayersToShoot.Add(i + 1);
                    }
                    else if (RoundScores[i] < 0)
                    {
                        PlayersToBeBeaton.Add(i + 1);
                    }
                }
            }
            // 2019_10_24

            // 정보 받아온거 저장
            for (int i = 0; i < PlayerCount; i++)
            {
                PlayerNameList.Add(newRoundInfo.playtable.playerList[i].nickName);
            }

            // List is a reference type, so adding through these wrappers fills the
            // selectedCardsNumber fields themselves, which FlippingSpecialCard later reads. This
            // method appends to them and does not clear them.
            List<List<int>> player_0_1 = new List<List<int>>();
            List<List<int>> player_0_2 = new List<List<int>>();
            List<List<int>> player_0_3 = new List<List<int>>();

            player_0_1.Add(selectedCardsNumber_0_1);
            player_0_1.Add(selectedCardsNumber_1_1);
            player_0_1.Add(selectedCardsNumber_2_1);
            player_0_1.Add(selectedCardsNumber_3_1);
            player_0_1.Add(selectedCardsNumber_4_1);
            player_0_1.Add(selectedCardsNumber_5_1);

            player_0_2.Add(selectedCardsNumber_0_2);
            player_0_2.Add(selectedCardsNumber_1_2);
            player_0_2.Add(selectedCardsNumber_2_2);
            player_0_2.Add(selectedCardsNumber_3_2);
            player_0_2.Add(selectedCardsNumber_4_2);
            player_0_2.Add(selectedCardsNumber_5_2);

            player_0_3.Add(selectedCardsNumber_0_3);
            player_0_3.Add(selectedCardsNumber_1_3);
            player_0_3.Add(selectedCardsNumber_2_3);
            player_0_3.Add(selectedCardsNumber_3_3);
            player_0_3.Add(selectedCardsNumber_4_3);
            player_0_3.Add(selectedCardsNumber_5_3);

            // Cards follow the same seat order as the scores. Each player's three layers must hold
            // 3, 5 and 5 cards, or the CardList indexing throws into the catch below.
            nIndex = 0;
            for (int i = 0; i < PlayerCount; i++)
            {
                string NickName = newRoundInfo.playtable.playerList[i].nickName;
                if (NickName != GetPrefs("NickName"))
                {
                    nIndex++;                  // nIndex는 컴퓨터 등록
                    player_0_1[nIndex].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[0].CardList[0]));
                    player_0_1[nIndex].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[0].CardList[1]));
                    player_0_1[nIndex].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[0].CardList[2]));
                    player_0_2[nIndex].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[1].CardList[0]));
                    player_0_2[nIndex].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[1].CardList[1]));
                    player_0_2[nIndex].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[1].CardList[2]));
                    player_0_2[nIndex].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[1].CardList[3]));
                    player_0_2[nIndex].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[1].CardList[4]));
                    player_0_3[nIndex].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[2].CardList[0]));
                    player_0_3[nIndex].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[2].CardList[1]));
                    player_0_3[nIndex].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[2].CardList[2]));
                    player_0_3[nIndex].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[2].CardList[3]));
                    player_0_3[nIndex].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[2].CardList[4]));
                }
                else
                {
                    // myIdxInPlayerList keeps the local player's position in the server list,
                    // which can differ from its seat 0.
                    myIdxInPlayerList = i;
                    player_0_1[0].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[0].CardList[0]));        // nIndex는 나!
                    player_0_1[0].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[0].CardList[1]));
                    player_0_1[0].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[0].CardList[2]));
                    player_0_2[0].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[1].CardList[0]));
                    player_0_2[0].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[1].CardList[1]));
                    player_0_2[0].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[1].CardList[2]));
                    player_0_2[0].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[1].CardList[3]));
                    player_0_2[0].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[1].CardList[4]));
                    player_0_3[0].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[2].CardList[0]));
                    player_0_3[0].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[2].CardList[1]));
                    player_0_3[0].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[2].CardList[2]));
                    player_0_3[0].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[2].CardList[3]));
                    player_0_3[0].Add(PassCard(newRoundInfo.playtable.playerList[i].layerCardList[2].CardList[4]));
                }
            }
        }
        catch (Exception e)
        {
            // The exception text is kept only in this local variable.
            string str = e.ToString();
        }
    }

    // 2019_09_09 - 원래부터 메소에 있었으나, CardArrange에도 덧붙여준다.
    // 이유는 StartAni 메서드에서 격발각도 및 애니메이션 오브젝트를 가져오는 것을
    // 해줄때 필요하기 때문이다.
    private void GettingGunPrefabsName(int ShooterIdx, int bulletIdx)
    {
        // Maps a shooter seat from 0 to 3 and a target seat to two gun prefab names;
        // aniPrefabsName1 is the rotating gun that ShootingAnimationStart creates. Example:
        // shooter 2 and target 0 give GunAni_RG_Top and GunAni_SG_ZhengBottom. A pair not listed
        // here, such as a seat shooting itself or any seat above 3, leaves both names unchanged.
        switch (ShooterIdx)
        {
            // 내 패널인 경우
            case 0:
                if (bulletIdx == 1)
                {
                    aniPrefabsName1 = "GunAni_RG_Right";
                    aniPrefabsName2 = "GunAni_SG_RightTop";
                }
                if (bulletIdx == 2)
                {
                    aniPrefabsName1 = "GunAni_RG_Bottom";
                    aniPrefabsName2 = "GunAni_SG_Bottom";
                }
                if (bulletIdx == 3)
                {
                    aniPrefabsName1 = "GunAni_RG_Left";
                    aniPrefabsName2 = "GunAni_SG_LeftTop";
                }
                break;
            // 오른쪽 플레이어의 패널인 경우
            case 1:
                if (bulletIdx == 0)
                {
                    aniPrefabsName1 = "GunAni_RG_Left";
                    aniPrefabsName2 = "GunAni_SG_LeftBottom";
                }
                if (bulletIdx == 2)
                {
                    aniPrefabsName1 = "GunAni_RG_Left";
                    aniPrefabsName2 = "GunAni_SG_LeftTop";
                }
                if (bulletIdx == 3)
                {
                    aniPrefabsName1 = "GunAni_RG_Left";
                    aniPrefabsName2 = "GunAni_SG_LeftMid";
                }
                break;
            // 가운데에 위치한 플레이어의 패널인 경우
            case 2:
                if (bulletIdx == 0)
                {
                    aniPrefabsName1 = "GunAni_RG_Top";
                    aniPrefabsName2 = "GunAni_SG_ZhengBottom";
                }
                if (bulletIdx == 1)
                {
                    aniPrefabsName1 = "GunAni_RG_Right";
                    aniPrefabsName2 = "GunAni_SG_RightBottom";
                }
                if (bulletIdx == 3)
                {
                    aniPrefabsName1 = "GunAni_RG_Left";
                    aniPrefabsName2 = "GunAni_SG_LeftBottom";
                }
                break;
            // 왼쪽 플레이어의 패널인 경우
            case 3:
                if (bulletIdx == 0)
                {
                    aniPrefabsName1 = "GunAni_RG_Right";
                    aniPrefabsName2 = "GunAni_SG_RightBottom";
                }
                if (bulletIdx == 1)
                {
                    aniPrefabsName1 = "GunAni_RG_Right";
                    aniPrefabsName2 = "GunAni_SG_RightMid";
                }
                if (bulletIdx == 2)
                {
                    aniPrefabsName1 = "GunAni_RG_Right";
                    aniPrefabsName2 = "GunAni_SG_RightTop";
                }
                break;
            default:
                break;
        }
    }


    // 2019_10_15 - 총구 애니메이션과 총 쏘는 애니메이션 오브젝트를 생성해주는 메서드
    // 후에 인자로 들어올 값에 해당되는 파일 명을 찾아서, 리소스에서 그에 해당되는 값을 가져오고
    // 그것을 기반으로 만들어준 후, 각 파라메터 장표 및 애니메이션 실행 장표에 맞추면 된다.
    private GameObject AddPrefabsForGun(string prefabName, Vector3 tmpVector, Transform pTransform = null)
    {
        // Loads the prefab from Resources under Prefabs/. If no prefab has that name, Load returns
        // null and Instantiate throws.
        GameObject gunPrefab = Resources.Load("Prefabs/" + prefabName) as GameObject;
        GameObject gunAniObj = Instantiate(gunPrefab);
        if (gunAniObj.name == null)
            gunAniObj.name = "bullet";
        // Parenting happens before the scale and position writes, so both are applied relative to
        // the parent: the object sits at tmpVector inside it at unit scale.
        if (pTransform != null)
            gunAniObj.transform.parent = pTransform;

        // The instance is always renamed to "Ani_" plus the prefab name, whatever the check above
        // did.
        gunAniObj.name = "Ani_" + prefabName;
        gunAniObj.transform.localScale = new Vector3(1f, 1f, 1f);
        gunAniObj.transform.localPosition = tmpVector;
        gunAniObj.SetActive(true);
        return gunAniObj;
    }

    /// <summary>
    /// Shows the round result: hides the top-row score effects, fills one row per player, hides the
    /// unused rows out of six, sets the end-of-game buttons and writes each seat's total into its
    /// player panel.
    /// </summary>
    private void DisplayThisGameResult()
    {
        PlayerCount = int.Parse(GetPrefs("PeopleCount"));

        int nIndex = 0;
        for (int i = 0; i < PlayerCount; i++)
        {
            #region -> 원래의 애니메이션 비활성화
            UISprite AnimationInTopObject = CompareCardPanelList[i].transform.Find("ScoreMode3").gameObject.GetComponent<UISprite>();
            UILabel AnimationInTopObject2 = CompareCardPanelList[i].transform.Find("lblScoreSum_3").gameObject.GetComponent<UILabel>();
            // Only a depth of exactly 13 is lowered by 50, so later calls see -37 and leave it as
            // it is.
            if (AnimationInTopObject.depth == 13)
            {
                AnimationInTopObject.depth -= 50;
            }
            AnimationInTopObject2.gameObject.SetActive(false);
            AnimationInTopObject.gameObject.SetActive(false);
            #endregion
        }

        ThisGameResultObject.gameObject.SetActive(true);

        // 2019_12_09 -> Creater will be enabled after flipping card
        RoomCloseButton.gameObject.GetComponent<UIButton>().isEnabled = true;

        // 2019_09_26 - 스페셜 패의 경우를 위해서
        while (nIndex < PlayerCount)
        {
            UISprite sprNothing = PlayerRoundScoreObjList[nIndex].transform.Find("Player_None_Back").gameObject.GetComponent<UISprite>();
            UILabel nameLabel = PlayerRoundScoreObjList[nIndex].transform.Find("Label_Name").gameObject.GetComponent<UILabel>();
            UILabel thisRoundScoreLabel = PlayerRoundScoreObjList[nIndex].transform.Find("Label_ThisPlayScore").gameObject.GetComponent<UILabel>();
            UILabel allScoreLabel = PlayerRoundScoreObjList[nIndex].transform.Find("Label_AllScore").gameObject.GetComponent<UILabel>();
            UILabel titleLabel = PlayerRoundScoreObjList[nIndex].transform.Find("SpecialCard").gameObject.GetComponent<UILabel>();

            sprNothing.gameObject.SetActive(false);
            // Rows are checked against the 1-based positions in m_sSpecialCardPlayers. Find
            // returns 0 when nIndex + 1 is absent, which is why those positions are stored
            // 1-based.
            int exSpCardIdx = m_sSpecialCardPlayers.Find(x => x == nIndex + 1);
            if (exSpCardIdx != 0)
            {
                titleLabel.gameObject.SetActive(true);
            }
            else
            {
                titleLabel.gameObject.SetActive(false);
            }
            // Names and scores come from PlayerNameList, RoundScores and AllScores, which are all
            // in server order, so result rows follow server order rather than seat order.
            nameLabel.text = PlayerNameList[nIndex];
            thisRoundScoreLabel.text = RoundScores[nIndex].ToString();
            allScoreLabel.text = AllScores[nIndex].ToString();
            // DisplayCreater is called once, with 0, for the first row only.
            if (nIndex == 0)
            {
                DisplayCreater(0);
            }
            nIndex++;
        }

        // The result panel has six rows, and the rows past PlayerCount are hidden, so
        // PlayerRoundScoreObjList must hold six entries.
        for (int i = nIndex; i < 6; i++)
        {
            PlayerRoundScoreObjList[i].gameObject.SetActive(false);
        }

        DisplaySmallCards();

        // 게임이 끝나는 조건.
        if (GetPrefs("RoundCount") == GetPrefs("CurRoundNumber"))
        {
            // The two prefs are compared as strings, so the last round is detected only when their
            // texts match exactly.
            ThisGameEndButton.SetActive(false);
            RoomCloseButton.gameObject.GetComponent<UIButton>().isEnabled = false;
            GameAllResultButton.SetActive(true);
        }
        else
        {
            ThisGameEndButton.SetActive(true);
            GameAllResultButton.SetActive(false);
        }

        // 2019_12_03 -> avoiding to fail auto card.
        if (true == bAutoCard || "Closed" == GetPrefs("CurGameState"))
        {
            // An auto-card round or a game already marked Closed forces the closed state and the
            // same end-of-game buttons as the last round, overriding the choice made above.
            SetPrefs("CurGameState", "Closed");
            ThisGameEndButton.SetActive(false);
            RoomCloseButton.gameObject.GetComponent<UIButton>().isEnabled = false;
            GameAllResultButton.SetActive(true);
        }
        // 2019_12_03

        for (int i = 0; i < PlayerCount; i++)
        {
            if (RoundScoresForPlayerPanel != null)
            {
                // The label text is parsed before it is replaced, so it must already hold an
                // integer or int.Parse throws. The total shown comes from
                // AllScoresForFinalResultPanel, whose order matches the seats.
                UILabel CurScoreLabel = playerPanels[i].transform.Find("Score").gameObject.GetComponent<UILabel>();
                int nCurScore = int.Parse(CurScoreLabel.text);
                nCurScore = AllScoresForFinalResultPanel[i];
                CurScoreLabel.text = nCurScore.ToString();
            }
        }

        // To initializing arraylist every rounds.
        CardList.Clear();
    }
}
