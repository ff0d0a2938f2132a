/*
 * Turns suit toggle clicks into the AddMainSuit and AddSubSuit prefs, mapping Spades, Hearts, Club
 * and Diamond to 3, 2, 1 and 0. When ManCount is 6, up to two picks are tracked in SixSuitToggles
 * and suitNumList, which are kept in step. The first pick is the main suit and the second the sub
 * suit, with -1 meaning no sub suit yet. Otherwise only the main suit is written. Start must run
 * before the public handlers because it creates the lists and collects the child toggles.
 */
using UnityEngine;
using System.Collections.Generic;
using poker.Core.Packet;

public class ManageSuit : BaseGame
{
    int addSuitNum;
    UIToggle[] suitToggles;
    List<UIToggle> SixSuitToggles;
    List<int> suitNumList;



    // Use this for initialization
    void Start()
    {
        addSuitNum = 3;
        SetPrefs("AddMainSuit", addSuitNum.ToString());
        SixSuitToggles = new List<UIToggle>();
        suitNumList = new List<int>();
        // Toggles come in hierarchy order. ResetSuit and SetSixPlayerSuit index into this array,
        // so at least four toggles are needed, and indices 0 and 1 are treated as the suits
        // numbered 3 and 2.
        suitToggles = GetComponentsInChildren<UIToggle>();

    }

    public void ResetSuit()   //무시설정클릭(방 초기화)
    {
        SixSuitToggles.Clear();
        suitNumList.Clear();

        suitToggles[0].value = true;
        suitToggles[0].Set(true, true);

        for (int i = 1; i < suitToggles.Length; i++)
        {
            suitToggles[i].Set(false, true);
        }

    }

    public void SetSixPlayerSuit()
    {
        // Defaults are seeded only when no six-player pick exists: toggles 0 and 1 on, 2 and 3
        // off, main suit 3 and sub suit 2.
        if(SixSuitToggles.Count == 0)
        {
            suitToggles[0].value = true;
            suitToggles[1].value = true;
            suitToggles[2].value = false;
            suitToggles[3].value = false;


            suitToggles[0].Set(true, true);
            suitToggles[1].Set(true, true);
            suitToggles[2].Set(false, true);
            suitToggles[3].Set(false, true);


            SixSuitToggles.Add(suitToggles[0]);
            SixSuitToggles.Add(suitToggles[1]);

            suitNumList.Add(3);
            suitNumList.Add(2);

            SetPrefs("AddMainSuit", suitNumList[0].ToString());
            SetPrefs("AddSubSuit", suitNumList[1].ToString() );
        }
    }


    public void OnToggleHandler()
    {
        // NGUI fires this on uncheck too; only the newly checked toggle counts, except that in
        // six-player mode an unchecked pick is dropped and the sub suit waits for a new one.
        if (!UIToggle.current.value)
        {
            int index = SixSuitToggles.IndexOf(UIToggle.current);
            if (index >= 0 && int.Parse(GetPrefs("ManCount")) == 6)
            {
                SixSuitToggles.RemoveAt(index);
                suitNumList.RemoveAt(index);
                // If the main pick survives, it stays main. For example, with [3,2], unchecking
                // Spades leaves [2], which becomes the main suit, and the sub suit goes to -1.
                if (suitNumList.Count == 1)
                {
                    SetPrefs("AddMainSuit", suitNumList[0].ToString());
                }
                SetPrefs("AddSubSuit", "-1");
            }
            return;
        }

        bool isSuitSetting = true;

        switch (UIToggle.current.gameObject.name)
        {
            case "Spades":
                addSuitNum = 3;
                break;

            case "Hearts":
                addSuitNum = 2;
                break;

            case "Club":
                addSuitNum = 1;
                break;

            case "Diamond":
                addSuitNum = 0;
                break;

            default:
                isSuitSetting = false;
                break;

        }

        if (!isSuitSetting)
            return;



        string sMaxPlayer = GetPrefs("ManCount");

        int iMaxPlayer = int.Parse(sMaxPlayer);


        if (iMaxPlayer == 6)  //6인전일때
        {
           // A third pick starts over: both earlier toggles are unchecked and the lists emptied,
           // so the new toggle becomes the main suit with no sub suit.
           if(SixSuitToggles.Count == 2)
           {
                for (int i = 0; i < SixSuitToggles.Count; i++)
                {
                    SixSuitToggles[i].Set(false, true);
                }

                SixSuitToggles.Clear();
                suitNumList.Clear();
            }



            SixSuitToggles.Add(UIToggle.current);
            suitNumList.Add(addSuitNum);

            // For example, Spades then Hearts first writes main 3 with sub -1, and then sub 2.
            if(suitNumList.Count == 1)
            {
                SetPrefs("AddMainSuit", suitNumList[0].ToString());
                SetPrefs("AddSubSuit", "-1");
            }
            else if(suitNumList.Count == 2)
            {
                SetPrefs("AddSubSuit", suitNumList[1].ToString());
            }
        }
        else
        {
            // Any other player count keeps a single suit, the most recently checked one.
            SetPrefs("AddMainSuit", addSuitNum.ToString());
        }
    }
}
