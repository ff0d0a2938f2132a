/*
 * Prepares and runs the table screen of a card game. Init creates every list the class works with
 * and fixes some layout numbers. InitResources then reads stored preferences and the room JSON,
 * and looks up UI objects by name in the parent hierarchy. Update runs each frame: it quits on the
 * Android back key, handles a pending socket message, forces a reconnect when the device address
 * changes, and steps the gun and machine-gun animations by reading the name of the sprite on show.
 * GetCardGroups enables one combination button per hand pattern through the Check_ methods, which
 * share result lists as fields, so the pair search must run before the two-pair search and Init
 * before any of them.
 */
using System.Collections.Generic;
using UnityEngine;
using poker.Core.Packet;

public partial class CardArrange : BaseGame {
    /// <summary>
    /// Replaces every collection the class uses with a new empty or fixed list, so running it again
    /// drops all earlier selections, scores and found combinations; InitResources runs at the end,
    /// after all of them exist.
    /// </summary>
    private void Init() {
        // Needs an AudioSource on this same object: without one GetComponent gives null and
        // setting loop throws.
        voiceAudio = GetComponent<AudioSource>();
        voiceAudio.loop = false;
        voiceAudio.volume = 1.0f;

        // Lists 1 to 4 get two numbers each; lists 5 and 6 are created but stay empty here, so
        // indexing them before something adds values throws.
        player1PanelPosition = new List<float>();
        player2PanelPosition = new List<float>();
        player3PanelPosition = new List<float>();
        player4PanelPosition = new List<float>();
        player5PanelPosition = new List<float>();
        player6PanelPosition = new List<float>();

        player1PanelPosition.Add(-49);
        player1PanelPosition.Add(-93);

        player2PanelPosition.Add(-228);
        player2PanelPosition.Add(-166);

        player3PanelPosition.Add(-451);
        player3PanelPosition.Add(-226);

        player4PanelPosition.Add(-651);
        player4PanelPosition.Add(-116);

        // 第一组
        selectedAllCards = new List<int>();
        // New empty lists each time, so nothing selected before a reinit survives it.
        selectedCards_1 = new List<int>();
        selectedCards_2 = new List<int>();
        selectedCards_3 = new List<int>();
        selectedCardsNumber_1 = new List<int>();
        selectedCardsNumber_2 = new List<int>();
        selectedCardsNumber_3 = new List<int>();

        // 从0到5个人
        selectedCardsNumber_0_1 = new List<int>();
        // Eighteen lists in all: the first number runs 0 to 5 and the second 1 to 3.
        selectedCardsNumber_0_2 = new List<int>();
        selectedCardsNumber_0_3 = new List<int>();
        selectedCardsNumber_1_1 = new List<int>();
        selectedCardsNumber_1_2 = new List<int>();
        selectedCardsNumber_1_3 = new List<int>();
        selectedCardsNumber_2_1 = new List<int>();
        selectedCardsNumber_2_2 = new List<int>();
        selectedCardsNumber_2_3 = new List<int>();
        selectedCardsNumber_3_1 = new List<int>();
        selectedCardsNumber_3_2 = new List<int>();
        selectedCardsNumber_3_3 = new List<int>();
        selectedCardsNumber_4_1 = new List<int>();
        selectedCardsNumber_4_2 = new List<int>();
        selectedCardsNumber_4_3 = new List<int>();
        selectedCardsNumber_5_1 = new List<int>();
        selectedCardsNumber_5_2 = new List<int>();
        selectedCardsNumber_5_3 = new List<int>();

        // AllPlayerScores and AllPlayerScoreMode start empty; the six per-player lists made next
        // to them are not added to them here.
        AllPlayerScores = new List<List<int>>();

        Player1_Scores = new List<int>();
        Player2_Scores = new List<int>();
        Player3_Scores = new List<int>();
        Player4_Scores = new List<int>();
        Player5_Scores = new List<int>();
        Player6_Scores = new List<int>();

        AllPlayerScoreMode = new List<List<Poker.Core.Poker.POKERSCORE>>();

        Player1_ScoreMode = new List<Poker.Core.Poker.POKERSCORE>();
        Player2_ScoreMode = new List<Poker.Core.Poker.POKERSCORE>();
        Player3_ScoreMode = new List<Poker.Core.Poker.POKERSCORE>();
        Player4_ScoreMode = new List<Poker.Core.Poker.POKERSCORE>();
        Player5_ScoreMode = new List<Poker.Core.Poker.POKERSCORE>();
        Player6_ScoreMode = new List<Poker.Core.Poker.POKERSCORE>();

        AllScores = new List<int>();
        RoundScores = new List<int>();

        // Each combination list holds one entry per combination found, listing card values. The
        // list of the same name ending in _Idx holds, entry for entry, the positions of those
        // cards in the list that was searched. The unsuffixed set and the _1, _2 and _3 sets are
        // the ones the Check_ methods write for checkingPart 0, 1, 2 and 3.
        TwoCard = new List<List<int>>();
        TwoTwoCard = new List<List<int>>();
        ThreeCard = new List<List<int>>();
        StraightCard = new List<List<int>>();
        FlashCard = new List<List<int>>();
        ThreeTwoCard = new List<List<int>>();
        FourCard = new List<List<int>>();
        StraightFlashCard = new List<List<int>>();
        FiveCard = new List<List<int>>();

        // Part 1 gets only pair and three-of-a-kind lists, and Check_TwoTwoCard has no case for
        // it.
        TwoCard_1 = new List<List<int>>();
        ThreeCard_1 = new List<List<int>>();

        TwoCard_2 = new List<List<int>>();
        TwoTwoCard_2 = new List<List<int>>();
        ThreeCard_2 = new List<List<int>>();
        StraightCard_2 = new List<List<int>>();
        FlashCard_2 = new List<List<int>>();
        ThreeTwoCard_2 = new List<List<int>>();
        FourCard_2 = new List<List<int>>();
        StraightFlashCard_2 = new List<List<int>>();
        FiveCard_2 = new List<List<int>>();

        TwoCard_3 = new List<List<int>>();
        TwoTwoCard_3 = new List<List<int>>();
        ThreeCard_3 = new List<List<int>>();
        StraightCard_3 = new List<List<int>>();
        FlashCard_3 = new List<List<int>>();
        ThreeTwoCard_3 = new List<List<int>>();
        FourCard_3 = new List<List<int>>();
        StraightFlashCard_3 = new List<List<int>>();
        FiveCard_3 = new List<List<int>>();

        TwoCard_Idx = new List<List<int>>();
        TwoTwoCard_Idx = new List<List<int>>();
        ThreeCard_Idx = new List<List<int>>();
        StraightCard_Idx = new List<List<int>>();
        FlashCard_Idx = new List<List<int>>();
        ThreeTwoCard_Idx = new List<List<int>>();
        FourCard_Idx = new List<List<int>>();
        StraightFlashCard_Idx = new List<List<int>>();
        FiveCard_Idx = new List<List<int>>();

        TwoCard_1_Idx = new List<List<int>>();
        ThreeCard_1_Idx = new List<List<int>>();

        TwoCard_2_Idx = new List<List<int>>();
        TwoTwoCard_2_Idx = new List<List<int>>();
        ThreeCard_2_Idx = new List<List<int>>();
        StraightCard_2_Idx = new List<List<int>>();
        FlashCard_2_Idx = new List<List<int>>();
        ThreeTwoCard_2_Idx = new List<List<int>>();
        FourCard_2_Idx = new List<List<int>>();
        StraightFlashCard_2_Idx = new List<List<int>>();
        FiveCard_2_Idx = new List<List<int>>();

        TwoCard_3_Idx = new List<List<int>>();
        TwoTwoCard_3_Idx = new List<List<int>>();
        ThreeCard_3_Idx = new List<List<int>>();
        StraightCard_3_Idx = new List<List<int>>();
        FlashCard_3_Idx = new List<List<int>>();
        ThreeTwoCard_3_Idx = new List<List<int>>();
        FourCard_3_Idx = new List<List<int>>();
        StraightFlashCard_3_Idx = new List<List<int>>();
        FiveCard_3_Idx = new List<List<int>>();

        AllGroups1 = new List<List<List<int>>>();
        AllGroups2 = new List<List<List<int>>>();
        AllGroups3 = new List<List<List<int>>>();

        panYPositions = new List<float>();
        panYPositions.Add(164);
        panYPositions.Add(102);
        panYPositions.Add(41);

        panXPositions = new List<float>();
        panXPositions.Add(-57);
        panXPositions.Add(-114);
        panXPositions.Add(-136);

        panCardOffSet = new List<float>();
        panCardOffSet.Add(59);
        panCardOffSet.Add(59);
        panCardOffSet.Add(70);

        oldPosition = new List<float>();

        CardIndexListTemp = new List<int>();
        CardIndexListTemp_Idx = new List<int>();
        PlayersToShoot = new List<int>();
        PlayersToBeBeaton = new List<int>();

        // One counter per player panel, all starting at 1. Update uses the entry at bulletPanelIdx
        // to build a prefab name from BulletHoleSprite1 to BulletHoleSprite3, then steps it. A
        // bulletPanelIdx of 6 or more would be out of range.
        bulletKindArray = new List<int>();
        bulletKindArray.Add(1);
        bulletKindArray.Add(1);
        bulletKindArray.Add(1);
        bulletKindArray.Add(1);
        bulletKindArray.Add(1);
        bulletKindArray.Add(1);

        BulletsHoleObjs = new List<GameObject>();

        InitResources();
    }

    //===========================================================================================================

    private void InitResources() {
        // The code treats "None" as the unset value: a stored agree count is left alone, and only
        // a missing one is seeded with "0".
        if(GetPrefs("CurAgreePlayerCount") == "None") {
            SetPrefs("CurAgreePlayerCount", "0");
        }
        // Transform.Find with a plain name searches direct children only; if CurRound is not a
        // child of the parent, Find returns null and .gameObject throws.
        lblCurRoundNumber = transform.parent.Find("CurRound").gameObject.GetComponent<UILabel>();
        if(GetPrefs("CurRoundNumber") == "None") {
            lblCurRoundNumber.text = "1";
        }
        else {
            lblCurRoundNumber.text = GetPrefs("CurRoundNumber");
        }
        cardPanel = transform.parent.Find("CardPanel").gameObject.GetComponent<UIPanel>();
        cardPanel.depth = 8;

        // arrangPanel is read here but not assigned by Init, so it must already refer to an object
        // with these six named children.
        btnCancel1 = arrangPanel.transform.Find("CancelButton1").gameObject.GetComponent<UISprite>();
        btnCancel2 = arrangPanel.transform.Find("CancelButton2").gameObject.GetComponent<UISprite>();
        btnCancel3 = arrangPanel.transform.Find("CancelButton3").gameObject.GetComponent<UISprite>();
        btnWithDrawCard = arrangPanel.transform.Find("WithDrawCard").gameObject.GetComponent<UISprite>();
        btnThrowCard = arrangPanel.transform.Find("ThrowCard").gameObject.GetComponent<UISprite>();
        txtErrorSentence = arrangPanel.transform.Find("ErrorSentence").gameObject.GetComponent<UISprite>();

        Word_Ready = transform.parent.Find("Ready").gameObject.GetComponent<UISprite>();

        // int.Parse throws if PeopleCount is still "None" or holds any non-number, which stops the
        // rest of InitResources.
        PlayerCount = int.Parse(GetPrefs("PeopleCount"));

        RoomCloseAlertPanel = transform.parent.parent.Find("RoomCloseAgreeDlgPanel").gameObject.GetComponent<UIPanel>();

        SpecialCardAlertPanel = transform.parent.parent.Find("SpecialPanel").gameObject.GetComponent<UIPanel>();
        SpecialCardAlertPanel.gameObject.SetActive(false);
        x = default_x;

        string curEnteredroomString = GetPrefs("RoomAllData");
        poker.Core.Packet.RoundInfo curEnteredroom = JsonUnity.JsonUnityDecode<poker.Core.Packet.RoundInfo>(curEnteredroomString);
        // With the flag clear, the close button is enabled only for the player whose nickname
        // matches the first entry of the room's playerList, which must not be empty. With it set,
        // the button is enabled for everyone and the flag is cleared, so that effect lasts for a
        // single InitResources call.
        if(!m_bTouchedThisGameEnd) {
            if(curEnteredroom.playtable.playerList[0].nickName == GetPrefs("NickName")) {
                RoomCloseButton.gameObject.GetComponent<UIButton>().isEnabled = true;
            }
            else {
                RoomCloseButton.gameObject.GetComponent<UIButton>().isEnabled = false;
            }
        }
        else {
            RoomCloseButton.gameObject.GetComponent<UIButton>().isEnabled = true;
            m_bTouchedThisGameEnd = false;
        }
        nRemainedRoomCloseTime = 90;
        bAutoCard = false;
    }

    //=============================================================================================================
    private void Update() {
        // GetKey stays true while the key is held, so Quit is requested on every frame the back
        // key is down.
        if(Application.platform == RuntimePlatform.Android) {
            if(Input.GetKey(KeyCode.Escape)) {
                Application.Quit();
            }
        }
        // The flag is cleared before OnReceiveSocket, so if it is set again during that call it
        // stays set and is handled next frame; at most one handling happens per frame.
        if(bReceiveSocket) {
            bReceiveSocket = false;
            OnReceiveSocket();
        }

        // Checked every frame. string.Equals(null) is false, so a null tmpIpAddress also forces a
        // reconnect, while a null myIpAddress throws.
        myIpAddress = getIPAddress();
        if(!myIpAddress.Equals(tmpIpAddress)) {
            ForceReconnect();
        }

        // 枪「恢复标记」
        if(GunRotatingAniObj != null) {
            // Frames are identified by sprite name: the part from character 7 on is parsed as the
            // frame number, so every frame name must have a number there or int.Parse throws.
            UI2DSprite gunRotateSprite = GunRotatingAniObj.transform.GetComponent<UI2DSprite>();
            UI2DSpriteAnimation sprAnimationCom = GunRotatingAniObj.transform.GetComponent<UI2DSpriteAnimation>();
            string gunRotateSpriteName = gunRotateSprite.sprite2D.name;
            int frameCount = sprAnimationCom.frames.Length;
            string rotatingAniNumber = gunRotateSpriteName.Substring(7);
            // The rotation has ended when that number equals the last frame index: with 16 frames,
            // at frame 15.
            if(int.Parse(rotatingAniNumber) == frameCount - 1) {
                GameObject.DestroyObject(GunRotatingAniObj);
                // GunRotatingAniObj keeps its reference, but Unity's == on a destroyed object
                // compares equal to null once destruction happens at the end of the frame, which
                // stops this block. Clearing bAnimationEnded starts the shooting block below in
                // this same frame.
                GunShootingAniObj = AddPrefabsForGun(aniPrefabsName2, new Vector3(0, 0), curShootingAniPanel.transform);
                bAnimationEnded = false;
            }
        }

        // 枪打子弹标记
        if(!bAnimationEnded) {
            // This block dereferences GunShootingAniObj whenever bAnimationEnded is false, so that
            // flag may only be false while a shooting object exists.
            UI2DSprite gunShootSprite = GunShootingAniObj.transform.GetComponent<UI2DSprite>();
            UI2DSpriteAnimation sprAnimationCom = GunShootingAniObj.transform.GetComponent<UI2DSpriteAnimation>();
            string gunShootSpriteName = gunShootSprite.sprite2D.name;
            int frameCount = sprAnimationCom.frames.Length;
            string shootingAniNumber = gunShootSpriteName.Substring(7);
            // Frame 3 spawns one bullet hole; bDIsplayedBullet is set first, so later Updates
            // showing frame 3 add no more holes until the flag is cleared again.
            if(int.Parse(shootingAniNumber) == 3 && !bDIsplayedBullet) {
                bDIsplayedBullet = true;
                // With bulletPanelIdx at -1 no hole is made, yet the displayed flag is still set.
                if(bulletPanelIdx != -1) {
                    UIPanel bulletPanel = AllPlayerList[bulletPanelIdx].transform.Find("BulletPanel").gameObject.GetComponent<UIPanel>();
                    bulletPanel.gameObject.SetActive(true);
                    GameObject bulletHoleSprite = AddPrefabsForGun("BulletHoleSprite" + bulletKindArray[bulletPanelIdx].ToString(), new Vector3(-500, 150), bulletPanel.transform);
                    BulletsHoleObjs.Add(bulletHoleSprite);

                    // 子弹孔的声音
                    if(GetPrefs("effectmusic") == "on") {
                        // The hole's sound is unmuted only when effectmusic is exactly "on"; a
                        // missing or other value mutes it.
                        AudioSource audioCom = bulletHoleSprite.gameObject.GetComponent<AudioSource>();
                        audioCom.mute = false;
                    }
                    else {
                        AudioSource audioCom = bulletHoleSprite.gameObject.GetComponent<AudioSource>();
                        audioCom.mute = true;
                    }

                    // （不同的子弹图的贴图）
                    if(bulletKindArray[bulletPanelIdx] == 3) {
                        // Cycles 1, 2, 3, then back to 1, for that panel only.
                        bulletKindArray[bulletPanelIdx] = 1;
                    }
                    else {
                        bulletKindArray[bulletPanelIdx]++;
                    }
                }
            }
            else if(int.Parse(shootingAniNumber) == frameCount / 3 - 1 && nLastGunFireAniNumber != frameCount / 3 - 1) // 每个角度的枪，3发子弹的最后一个「表示子弹的动作结束的地方」
              {
                nGunFireAniCount++;
                if(nGunFireAniCount == 3) {
                    ShootingAniState = "ShootingAniFinished";
                    nGunFireAniCount = 0;
                    bAnimationEnded = true;
                }
            }
            // A frame stays up for several Updates; the end of a shot counts only on the first.
            nLastGunFireAniNumber = int.Parse(shootingAniNumber);
        }

        #region 大板炮
        // The machine-gun setup runs once per sequence, for four or more players: when
        // MachineGunAniObj shows the sprite named Plist9_20, the state string is set first so
        // later frames skip this block.
        if(MachineGunAniObj != null && curMachineGunShootingState != "Finished_Coming_MachineGun" && maxPlayers >= 4) {
            UI2DSprite imageCom = MachineGunAniObj.transform.GetComponent<UI2DSprite>();
            string spriteImageName = imageCom.sprite2D.name;
            if(spriteImageName == "Plist9_20") {
                curMachineGunShootingState = "Finished_Coming_MachineGun";

                string curEnteredroomString = GetPrefs("RoomAllData");
                poker.Core.Packet.RoundInfo curEnteredroom = JsonUnity.JsonUnityDecode<poker.Core.Packet.RoundInfo>(curEnteredroomString);
                // A fresh list each time, filled with the panel indices of every player the
                // shooter fires at, in panel order.
                PanelIndexToShoot_MachineGun = new List<int>();
                // 添加我周围的人的idx，然后再把他们移除
                for(int shooter = 0; shooter < maxPlayers; shooter++) {
                    // A shooter qualifies when its targetPlayerList has maxPlayers - 1 entries,
                    // e.g. 3 at a four-player table. If several qualify, all their targets are
                    // appended to the same list, and the last one's name and first bullet are the
                    // ones kept.
                    if(curEnteredroom.playtable.playerList[shooter].targetPlayerList.Count == maxPlayers - 1) {
                        curMachinGunShooterName = curEnteredroom.playtable.playerList[shooter].nickName;
                        for(int i = 0; i < maxPlayers; i++) {
                            UILabel userNameLabel = playerPanels[i].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                            // Panels whose name label still reads "New Label" and the shooter's
                            // own panel are left out.
                            if(curEnteredroom.playtable.playerList[shooter].nickName != userNameLabel.text && userNameLabel.text != "New Label") {
                                PanelIndexToShoot_MachineGun.Add(i); // 添加枪的射击的人的panelid
                            }
                        }
                        // The first bullet goes to the first collected panel; an empty index list
                        // makes this throw.
                        curShootingAniPanel = playerPanels[PanelIndexToShoot_MachineGun[0]].transform.Find("BulletPanel").gameObject.GetComponent<UIPanel>();
                        curShootingAniPanel = curShootingAniPanel.GetComponent<UIPanel>();
                        MachineGunBulletObj1 = AddPrefabsForGun("ShootingMachineGun", new Vector3(-500, 150), curShootingAniPanel.transform);
                        if(GetPrefs("effectmusic") == "on") {
                            AudioSource audioCom = MachineGunBulletObj1.gameObject.GetComponent<AudioSource>();
                            audioCom.mute = false;
                        }
                        else {
                            AudioSource audioCom = MachineGunBulletObj1.gameObject.GetComponent<AudioSource>();
                            audioCom.mute = true;
                        }
                    }
                }
            }
        }

        // The bullets form a chain: when a bullet's sprite reaches Plist10_3 it is destroyed and
        // the next one starts on the next target's panel, so target k is hit by bullet object k +
        // 1. The chain reads indices 1 and 2 without checks, so at least three targets are needed;
        // a four-player table gives exactly three.
        if(MachineGunBulletObj1 != null) {
            UI2DSprite imageCom = MachineGunBulletObj1.transform.GetComponent<UI2DSprite>();
            string spriteImageName = imageCom.sprite2D.name;
            if(spriteImageName == "Plist10_3") {
                GameObject.DestroyObject(MachineGunBulletObj1);
                UILabel userNameLabel = playerPanels[PanelIndexToShoot_MachineGun[1]].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                curShootingAniPanel = playerPanels[PanelIndexToShoot_MachineGun[1]].transform.Find("BulletPanel").gameObject.GetComponent<UIPanel>();
                curShootingAniPanel.gameObject.SetActive(true);

                MachineGunBulletObj2 = AddPrefabsForGun("ShootingMachineGun", new Vector3(-500, 150), curShootingAniPanel.transform);
            }
        }
        if(MachineGunBulletObj2 != null) {
            UI2DSprite imageCom = MachineGunBulletObj2.transform.GetComponent<UI2DSprite>();
            string spriteImageName = imageCom.sprite2D.name;
            if(spriteImageName == "Plist10_3") {
                GameObject.DestroyObject(MachineGunBulletObj2);
                UILabel userNameLabel = playerPanels[PanelIndexToShoot_MachineGun[2]].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                curShootingAniPanel = playerPanels[PanelIndexToShoot_MachineGun[2]].transform.Find("BulletPanel").gameObject.GetComponent<UIPanel>();
                curShootingAniPanel.gameObject.SetActive(true);
                MachineGunBulletObj3 = AddPrefabsForGun("ShootingMachineGun", new Vector3(-500, 150), curShootingAniPanel.transform);
            }
        }
        if(MachineGunBulletObj3 != null) {
            UI2DSprite imageCom = MachineGunBulletObj3.transform.GetComponent<UI2DSprite>();
            string spriteImageName = imageCom.sprite2D.name;
            if(spriteImageName == "Plist10_3") {
                GameObject.DestroyObject(MachineGunBulletObj3);
                // At a five or six player table the fourth and fifth targets follow.
                if(PanelIndexToShoot_MachineGun.Count > 3) {
                    // Index 3 exists only with more than three targets, e.g. a five-player table
                    // gives four.
                    curShootingAniPanel = playerPanels[PanelIndexToShoot_MachineGun[3]].transform.Find("BulletPanel").gameObject.GetComponent<UIPanel>();
                    curShootingAniPanel.gameObject.SetActive(true);
                    MachineGunBulletObj4 = AddPrefabsForGun("ShootingMachineGun", new Vector3(-500, 150), curShootingAniPanel.transform);
                    // Returning here means the new bullet is first checked next frame, and the
                    // closing steps wait for the last bullet.
                    return;
                }
                // Closing steps after the final bullet: with three targets they run from this
                // block, with four from the next, with five from the last.
                KillKillKillLabel.SetActive(false);

                GameObject.DestroyObject(MachineGunAniObj);

                ReadyButton.SetActive(false);

                DisplayThisGameResult();
            }
        }
        if(MachineGunBulletObj4 != null) {
            UI2DSprite imageCom = MachineGunBulletObj4.transform.GetComponent<UI2DSprite>();
            string spriteImageName = imageCom.sprite2D.name;
            if(spriteImageName == "Plist10_3") {
                GameObject.DestroyObject(MachineGunBulletObj4);
                // A fifth target, found at a six-player table, adds one more bullet.
                if(PanelIndexToShoot_MachineGun.Count > 4) {
                    curShootingAniPanel = playerPanels[PanelIndexToShoot_MachineGun[4]].transform.Find("BulletPanel").gameObject.GetComponent<UIPanel>();
                    curShootingAniPanel.gameObject.SetActive(true);
                    MachineGunBulletObj5 = AddPrefabsForGun("ShootingMachineGun", new Vector3(-500, 150), curShootingAniPanel.transform);
                    return;
                }
                KillKillKillLabel.SetActive(false);

                GameObject.DestroyObject(MachineGunAniObj);

                ReadyButton.SetActive(false);

                DisplayThisGameResult();
            }
        }
        // The fifth bullet is always the last, so its block closes the sequence without checking
        // for more targets.
        if(MachineGunBulletObj5 != null) {
            UI2DSprite imageCom = MachineGunBulletObj5.transform.GetComponent<UI2DSprite>();
            string spriteImageName = imageCom.sprite2D.name;
            if(spriteImageName == "Plist10_3") {
                GameObject.DestroyObject(MachineGunBulletObj5);
                KillKillKillLabel.SetActive(false);

                GameObject.DestroyObject(MachineGunAniObj);

                ReadyButton.SetActive(false);

                DisplayThisGameResult();
            }
        }
        #endregion
    }

    //======================================
    public void TouchReadyButton() {
        // The ready state is sent whether or not everyone is ready; BackToDaTing is hidden only
        // when CheckAllPlayersReady returns true at the moment of the tap.
        MyReadyLabel.SetActive(true);
        if(CheckAllPlayersReady()) {
            BackToDaTing.gameObject.SetActive(false);
        }
        // Send socket
        SendReadyState();
    }

    //======================================
    private void GetCardGroups()
    {
        // 判断单张牌型
        if(Check_TwoCard(0, CardIndexListTemp)) // 对子扣字 0
        {
            // Each button is enabled exactly when its Check_ call finds at least one combination;
            // those calls also refill the part-0 result lists, which later calls read.
            GroupCardButtons[0].GetComponent<UIButton>().isEnabled = true;
        }
        else {
            GroupCardButtons[0].GetComponent<UIButton>().isEnabled = false;
        }
        if(Check_TwoTwoCard(0, TwoCard)) // 两对扣字 1
        {
            // Check_TwoTwoCard searches TwoCard, not the hand, so it relies on the pair search
            // above having just refilled TwoCard and TwoCard_Idx.
            GroupCardButtons[1].GetComponent<UIButton>().isEnabled = true;
        }
        else {
            GroupCardButtons[1].GetComponent<UIButton>().isEnabled = false;
        }
        if(Check_ThreeCard(0, CardIndexListTemp)) // 三张扣字 2
        {
            GroupCardButtons[2].GetComponent<UIButton>().isEnabled = true;
        }
        else {
            GroupCardButtons[2].GetComponent<UIButton>().isEnabled = false;
        }
        if(Check_StraightCard(0, CardIndexListTemp)) // 顺子扣子 3
        {
            GroupCardButtons[3].GetComponent<UIButton>().isEnabled = true;
        }
        else {
            GroupCardButtons[3].GetComponent<UIButton>().isEnabled = false;
        }
        if(Check_FlashCard(0, CardIndexListTemp)) // 同花扣子 4
        {
            GroupCardButtons[4].GetComponent<UIButton>().isEnabled = true;
        }
        else {
            GroupCardButtons[4].GetComponent<UIButton>().isEnabled = false;
        }
        if(Check_ThreeTwoCard(0, TwoCard, ThreeCard)) // 三条两对 5
        {
            // Check_ThreeTwoCard works from TwoCard and ThreeCard, so both searches above must run
            // before it.
            GroupCardButtons[5].GetComponent<UIButton>().isEnabled = true;
        }
        else {
            GroupCardButtons[5].GetComponent<UIButton>().isEnabled = false;
        }
        if(Check_FourCard(0, CardIndexListTemp)) // 四条带一 6
        {
            GroupCardButtons[6].GetComponent<UIButton>().isEnabled = true;
        }
        else {
            GroupCardButtons[6].GetComponent<UIButton>().isEnabled = false;
        }
        if(Check_StraightFlashCard(0, StraightCard, FlashCard)) // 同花顺 7
        {
            // Likewise this reads StraightCard and FlashCard from the two searches above it.
            GroupCardButtons[7].GetComponent<UIButton>().isEnabled = true;
        }
        else {
            GroupCardButtons[7].GetComponent<UIButton>().isEnabled = false;
        }

        // maxPlayers is refreshed from ManCount here and also gates the machine-gun code in
        // Update; both prefs must hold numbers or int.Parse throws.
        int mode = int.Parse(GetPrefs("CardGameMode"));
        maxPlayers = int.Parse(GetPrefs("ManCount"));
        // With mode 5 or five or more players, FiveButton is shown, the first eight buttons are
        // narrowed to 0.89 on x and moved to the rows of Common.NineButtons, and button 8 follows
        // the five-card check. Otherwise button 8 is disabled, but FiveButton and the eight
        // buttons' scale and position are not changed here.
        if(mode == 5 || maxPlayers >= 5) {
            FiveButton.SetActive(true);
            for(int i = 0; i < 8; i++) {
                GroupCardButtons[i].transform.localScale = new Vector3(0.89f, 1.0f, 1.0f);
                GroupCardButtons[i].transform.localPosition = new Vector3(Common.NineButtons[i, 0], Common.NineButtons[i, 1], 0);
            }
            if(Check_FiveCard(0, CardIndexListTemp)) // 五条 8 
            {
                GroupCardButtons[8].GetComponent<UIButton>().isEnabled = true;
            }
            else {
                GroupCardButtons[8].GetComponent<UIButton>().isEnabled = false;
            }
        }
        else {
            GroupCardButtons[8].GetComponent<UIButton>().isEnabled = false;
        }
    }

    //======================================
    private bool Check_TwoCard(int checkingPart,List<int> tmpArray) {
        // Only the part-0 lists are cleared, whatever checkingPart is, so a part 1 to 3 call wipes
        // TwoCard and TwoCard_Idx and adds to its own lists as they stand.
        TwoCard.Clear();
        TwoCard_Idx.Clear();
        // Every pair of positions i < j is tried, so three cards with the same value % 13 give
        // three pairs and four give six.
        for(int i = 0; i < tmpArray.Count; i++) {
            // Entries of -1 are skipped, so they never form a pair.
            if(tmpArray[i] == -1) {
                continue;
            }
            for(int j = i + 1; j < tmpArray.Count; j++) {
                if(tmpArray[j] == -1) {
                    continue;
                }
                // Cards pair when their values agree modulo 13, e.g. 3 and 16 both give 3.
                int cardNUmber1 = tmpArray[i] % 13;
                int cardNUmber2 = tmpArray[j] % 13;
                if(cardNUmber1 == cardNUmber2) {
                    List<int> tmpArray2 = new List<int>();
                    List<int> tmpArray3 = new List<int>();
                    tmpArray2.Add(tmpArray[i]);
                    tmpArray2.Add(tmpArray[j]);

                    // Positions, not values, go into the _Idx entry, so callers can locate the
                    // cards in tmpArray.
                    tmpArray3.Add(i);
                    tmpArray3.Add(j);
                    // A checkingPart outside 0 to 3 records nothing and the method returns false.
                    switch(checkingPart) {
                        case 0:
                            TwoCard.Add(tmpArray2);
                            TwoCard_Idx.Add(tmpArray3);
                            break;
                        case 1:
                            TwoCard_1.Add(tmpArray2);
                            TwoCard_1_Idx.Add(tmpArray3);
                            break;
                        case 2:
                            TwoCard_2.Add(tmpArray2);
                            TwoCard_2_Idx.Add(tmpArray3);
                            break;
                        case 3:
                            TwoCard_3.Add(tmpArray2);
                            TwoCard_3_Idx.Add(tmpArray3);
                            break;
                    }
                }
            }
        }
        if(checkingPart == 0 && TwoCard.Count != 0) {
            return true;
        }
        else if(checkingPart == 1 && TwoCard_1.Count != 0) {
            return true;
        }
        else if(checkingPart == 2 && TwoCard_2.Count != 0) {
            return true;
        }
        else if(checkingPart == 3 && TwoCard_3.Count != 0) {
            return true;
        }
        return false;
    }

    private bool Check_TwoTwoCard(int checkingPart, List<List<int>> tmpTwoCard) {
        // Only TwoTwoCard and TwoTwoCard_Idx are cleared; parts 2 and 3 add to their lists as they
        // stand, and part 1 has no case, so it records nothing and returns false.
        TwoTwoCard.Clear();
        TwoTwoCard_Idx.Clear();
        // tmpTwoCard must be the pair list for the same part, in step with the _Idx list read
        // below at the same i and j, or the positions will not match the values.
        for(int i = 0; i < tmpTwoCard.Count; i++) {
            for(int j = i + 1; j < tmpTwoCard.Count; j++) {
                int cardNUmber1 = tmpTwoCard[i][0] % 13;// 1 % 13 = 1
                int cardNUmber2 = tmpTwoCard[j][0] % 13;// 14 % 13 = 1

                // Pairs of one value are not combined. Example: values 5, 5, 5, 9, 9 give three
                // 5-pairs and one 9-pair, so three two-pair entries, each a 5-pair with the
                // 9-pair.
                if(cardNUmber1 != cardNUmber2) {
                    List<int> tmpArray1 = new List<int>();
                    List<int> tmpArray2 = new List<int>();
                    tmpArray1.Add(tmpTwoCard[i][0]);
                    tmpArray1.Add(tmpTwoCard[i][1]);
                    tmpArray1.Add(tmpTwoCard[j][0]);
                    tmpArray1.Add(tmpTwoCard[j][1]);
                    switch(checkingPart) {
                        case 0:
                            tmpArray2.Add(TwoCard_Idx[i][0]);
                            tmpArray2.Add(TwoCard_Idx[i][1]);
                            tmpArray2.Add(TwoCard_Idx[j][0]);
                            tmpArray2.Add(TwoCard_Idx[j][1]);
                            TwoTwoCard.Add(tmpArray1);
                            TwoTwoCard_Idx.Add(tmpArray2);
                            break;
                        case 2:
                            tmpArray2.Add(TwoCard_2_Idx[i][0]);
                            tmpArray2.Add(TwoCard_2_Idx[i][1]);
                            tmpArray2.Add(TwoCard_2_Idx[j][0]);
                            tmpArray2.Add(TwoCard_2_Idx[j][1]);
                            TwoTwoCard_2.Add(tmpArray1);
                            TwoTwoCard_2_Idx.Add(tmpArray2);
                            break;
                        case 3:
                            tmpArray2.Add(TwoCard_3_Idx[i][0]);
                            tmpArray2.Add(TwoCard_3_Idx[i][1]);
                            tmpArray2.Add(TwoCard_3_Idx[j][0]);
                            tmpArray2.Add(TwoCard_3_Idx[j][1]);
                            TwoTwoCard_3.Add(tmpArray1);
                            TwoTwoCard_3_Idx.Add(tmpArray2);
                            break;
                    }
                }
            }
        }
        if(checkingPart == 0 && TwoTwoCard.Count != 0) {
            return true;
        }
        else if(checkingPart == 2 && TwoTwoCard_2.Count != 0) {
            return true;
        }
        else if(checkingPart == 3 && TwoTwoCard_3.Count != 0) {
            return true;
        }
        return false;
    }
}
