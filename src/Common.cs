/*
 * Static lookup tables shared across the game: hand-category names and sound names, chat phrases,
 * per-seat screen coordinates for the four- and five-player layouts, room prices and button
 * positions. roomPrices is indexed [players-2, mode, rounds/10-1]. For example, 4 players in
 * normal mode for 30 rounds gives 72, and the rows for 4, 5 and 6 players are identical. None of
 * these fields is readonly, so any code can change them at runtime.
 */
using UnityEngine;

public class Common
{
	
	/// <summary>
	/// Holds 20 entries indexed by hand category, and several categories share one mode name.
	/// ScoreModeSound_InEnglish follows the same order index by index.
	/// </summary>
	public static string[] ScoreModesNameArray = {                               
		"None",
		"ScoreMode_1",//낮은패
		"ScoreMode_2",//한쌍
		"ScoreMode_3",//두쌍
		"ScoreMode_4",//삼쌍
		"ScoreMode_5",//깔치
		"ScoreMode_6",//화간(꽃)
		"ScoreMode_6",//도화(꽃)
		"ScoreMode_6",//파랑간(꽃)
		"ScoreMode_7",//꼬치(꼬)
		"ScoreMode_7",//모꾸라지(꼬)
		"ScoreMode_4",//전삼
		"ScoreMode_8",//쌍삼
		"ScoreMode_8",//쌍삼
		"ScoreMode_9",//화간무똥
        "ScoreMode_9",//도화무똥
        "ScoreMode_9",//파랑간무똥
        "ScoreMode_9", //꼬치무똥
        "ScoreMode_10",//5층
        "ScoreMode_10",//5구
	};
	
	/// <summary>
	/// Same length and order as ScoreModesNameArray, so one index selects both the mode name and
	/// the sound name.
	/// </summary>
	public static string[] ScoreModeSound_InEnglish = {"None", "HighCard", "OnePair", "TwoPair",
"ThreeOfAKind", "Straight", "Flush", "Flush", "Flush", "FullHouse", "FullHouseMiddle", "FirstThreecard", "FourOfAKind", "FourOfAKind", "StraightFlush",
"StraightFlush","StraightFlush","StraightFlush","FiveCard", "FiveCard"};
	
	//Speaking messages
    public static string[] SpeakSentances = {"哎呀,70岁大爷出牌都比你快","哎 ,你慢慢配牌 ,我去海边吹下风","急什么 ,让我想想怎么打","急急急 , 赶着去投胎呀","这么久没见了 , 最近在忙什么","来来来 , 决战到天亮","你玩牌玩的这么好 , 你爸妈知道嘛","我是一个神枪手 , 打枪本领强","今天忘记洗手了 , 牌敢不敢再臭点","颤抖吧 , 这把要全垒打","不好意思，我接个电话","我有事先走了 , 下次再玩吧"};
	
	//Four player points...
	public static float[,] FourPlayerPoints = {{-7.0f,-3.0f},
											  {-7.0f,204.0f},
											  {454.0f,387.0f},
											  {935.0f,224.0f}};
	
	/// <summary>
	/// Has six rows, as do the other Five* position tables, which matches MaxGamePlayerCount; the
	/// Four* tables have four rows.
	/// </summary>
	public static float[,] FivePlayerPoints = {{157.0f,0.0f},
											  {-34.0f,160.0f},
											  {150.0f,300.0f},
											  {504.0f,360.0f},
											  {853.0f,342.0f},
											  {899.0f,136.0f}};
	
	
	//The Position Info of Round Score...
	public static float[,] FourPlayerRoundScorePoints = {{-66.0f,-10.0f},
														 {148.0f,-10.0f},
														 {358.0f,-10.0f},
		                                                 {569.0f,-10.0f}};
	
	
	public static float[,] FivePlayerRoundScorePoints = {{-214.0f,-10.0f},
														 {-27.0f,-10.0f},
														 {159.0f,-10.0f},
		                                                 {345.0f,-10.0f},
														 {530.0f,-10.0f},
														 {716.0f,-10.0f}};
	
	//The Position Info of All Score Panel...
	public static float[,] FourPlayerAllScorePanelPoints = {{-130.0f,80.0f},
														     {127.0f,80.0f},
														     {389.0f,80.0f},
		                                                     {658.0f,80.0f}};
	
	
	
	public static float[,] FivePlayerAllScorePanelPoints = {{-247.0f,80.0f},
														 {-64.0f,80.0f},
														 {122.0f,80.0f},
		                                                 {313.0f,80.0f},
														 {502.0f,80.0f},
		                                                 {690.0f,80.0f}};
	
	
	//Compare Panel Positions...
	public static float[,] FourPlayerComparePanelPoints = {{36.0f, -18.0f }, 
	                                                      {-276.0f, 180.0f },
	                                                      {31.0f, 272.0f },
	                                                      {350.0f, 197.0f }
		                                                  };
	
	public static float[,] FivePlayerComparePanelPoints = {{-27.0f, -43.0f }, 
	                                                      {-350.0f, 72.0f },
	                                                      {-239.0f, 283.0f },
	                                                      {13.0f, 193.0f },
		                                                  {252.0f,257},
		                                                  {280.0f,32}
		                                                  };
	
	public static int[] MachineGunIndex = { 1, 7, 13, 19, 2, 3, 4, 5, 14, 20 };
	
	public static int[] MachineGunExplodeIndex = { 1,9,12,5,13,6,14,7,15,8,2,10,3,11,4 };
	
	//Room Item Prices...
	//2~6명/게임갯수
	public static int[,,] roomPrices = {{{15,28,40},{20,40,60}},
                                        {{18,36,56},{25,50,75}},
                                        {{22,52,72},{30,60,90}},
                                        {{22,52,72},{30,60,90}},
                                        {{22,52,72},{30,60,90}}};

    /// <summary>
    /// Upper bound on seats. roomPrices has rows for player counts 2 up to this value.
    /// </summary>
    public static int MaxGamePlayerCount = 6;
	
	/// <summary>
	/// Holds eight x,y pairs whose x values step by NineButtonsWidth, for example -505 + 124 =
	/// -381.
	/// </summary>
	public static int[,] NineButtons = {{-505,-262},{-381,-262},{-257,-262},{-133,-262},{-9,-262},{115,-262},{239,-262},{363,-262}};
	
	/// <summary>
	/// The x values step by about EightButtonsWidth, for example -499 + 142 = -357.
	/// </summary>
	public static int[,] EightButtons = {{-499,-262},{-357,-262},{-215,-262},{-73,-262},{69,-262},{212,-262},{354,-262},{496,-262}};
	
	public static int NineButtonsWidth = 124;
	
	public static int EightButtonsWidth = 142;
}
