/*
 * Finds poker-style combinations in a list of card codes and lets the player step through them by
 * raising the matching cards. A card code gives its rank as value % 13 and its suit as value / 13,
 * and -1 marks a slot to skip. Each Check_ method walks strictly increasing index tuples and
 * stores every match twice: as card values and as positions, in parallel lists chosen by
 * checkingPart. The Touch_ methods read the part-0 position lists, map them through CardList to
 * card objects and raise them. GetRestCards builds the masked working list and resets the cursors,
 * and InitCardWithAnimation spawns the card objects and wires their NGUI events.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class CardArrange : BaseGame {

	/// <summary>
	/// Collects every three-of-a-kind in tmpArray into the list set picked by checkingPart (0 to
	/// 3), then returns whether that set holds anything. Only the part-0 lists are cleared on
	/// entry, so entries for parts 1 to 3 pile up across calls unless the caller clears them. Four
	/// cards of one rank give C(4,3) = 4 triples.
	/// </summary>
	private bool Check_ThreeCard (int checkingPart, List<int> tmpArray) {

		ThreeCard.Clear();
		ThreeCard_Idx.Clear();

		// Slots holding -1 are left out of every combination.
		for (int i = 0; i < tmpArray.Count; ++i) {

			if (tmpArray[i] == -1)
				continue;

			for (int j = i + 1; j < tmpArray.Count; ++j) {

				if (tmpArray[j] == -1)
					continue;
			
				// Cards of equal rank match whatever their suit; for example 1 % 13 = 1 and 27 %
				// 13 = 1.
				int a = tmpArray[i] % 13;
				int b = tmpArray[j] % 13;

				if (a == b) {
				
					// k starts past j, so each triple turns up once, in index order, with no card
					// reused.
					for (int k = j + 1; k < tmpArray.Count; ++k) {

						if (tmpArray[k] == -1)
							continue;
					
						int c = tmpArray[k] % 13;
					
						if (a == c) {
						
							List<int> temp = new List<int>();
							List<int> temp_idx = new List<int>();
						
							temp.Add (tmpArray[i]);
							temp.Add (tmpArray[j]);
							temp.Add (tmpArray[k]);

							// These are positions in tmpArray. Touch_ThreeCard uses the part-0
							// ones as CardList indices, so for part 0 tmpArray must follow
							// CardList order.
							temp_idx.Add (i);
							temp_idx.Add (j);
							temp_idx.Add (k);
						
							// A checkingPart outside 0 to 3 matches no case, so nothing is stored
							// and the method returns false.
							switch (checkingPart) {

							case 0:
								ThreeCard.Add (temp);
								ThreeCard_Idx.Add (temp_idx);
								break;

							case 1:
								ThreeCard_1.Add (temp);
								ThreeCard_1_Idx.Add (temp_idx);
								break;

							case 2:
								ThreeCard_2.Add (temp);
								ThreeCard_2_Idx.Add (temp_idx);
								break;

							case 3:
								ThreeCard_3.Add (temp);
								ThreeCard_3_Idx.Add (temp_idx);
								break;

							}
						}
					}
				}
			}
		}

		if (checkingPart == 0 && ThreeCard.Count != 0)
			return true;
		else if (checkingPart == 1 && ThreeCard_1.Count != 0)
			return true;
		else if (checkingPart == 2 && ThreeCard_2.Count != 0)
			return true;
		else if (checkingPart == 3 && ThreeCard_3.Count != 0)
			return true;

		return false;
	}

	/// <summary>
	/// Finds runs of five cards whose ranks step by exactly one, searching either upward or
	/// downward in list order. The cards need not sit next to each other in the list, but their
	/// order in the list must follow the run. Results go to the part 0, 2 or 3 lists.
	/// </summary>
	private bool Check_StraightCard (int checkingPart, List<int> tmpArray) {
		List<int> cardsToSearch = tmpArray;
		// Only an input of exactly five cards is sorted first. Its stored positions are then
		// indices into sortedCardIndexList_ForStraight, not into tmpArray.
		if (tmpArray.Count == 5) {
			SortCard_ForStraigt (tmpArray);
			cardsToSearch = sortedCardIndexList_ForStraight;
		}
		else
			cardsToSearch = tmpArray;
		
		StraightCard.Clear();
		StraightCard_Idx.Clear();

		// The -1 marker survives as rank -1, because in C# -1 % 13 is -1.
		List<int> cardRanks = new List<int>(0);
		for (int i = 0; i< cardsToSearch.Count; i++) {
			cardRanks.Add(cardsToSearch[i] % 13);
		}

		// isAscending ends up true when any non-empty rank has a larger rank somewhere after it.
		// Once true, the continue keeps it true. For example, ranks 5,4,3,2,1 give false and the
		// search runs downward, while 12,0,1,2,3 give true because 0 < 1.
		bool isAscending = false;
		for (int i = 0; i < cardRanks.Count; i++) {
			
			
			if (cardRanks[i] != -1) {
				for (int j = i + 1; j < cardRanks.Count; j++) {
					if (isAscending)
						continue;
					if (cardRanks[i] < cardRanks[j]) {
						isAscending = true;
					}
					else 
						isAscending = false;
				}
			}
			
		}
		
		if (isAscending) {

			for (int i = 0; i < cardRanks.Count; i++) {
				
				if (cardRanks[i] == -1)
					continue;
				
				for (int j = i + 1; j < cardRanks.Count; j++) {
					
					if (cardRanks[j] == -1)
						continue;
					
					// Each next card must be exactly one rank higher, as in ranks 2,3,4,5,6.
					if (cardRanks[i] == cardRanks[j] - 1) {
						
						// cardsToSearch and cardRanks have the same length, so these bounds match
						// the earlier loops.
						for (int k = j + 1; k < cardsToSearch.Count; ++k) {

							if (cardRanks[k] == -1)
								continue;

							if (cardRanks[j] == cardRanks[k] - 1) {

								for (int l = k + 1; l < cardsToSearch.Count; ++l) {

									if (cardRanks[l] == -1)
										continue;
								
									if (cardRanks[k] == cardRanks[l] - 1) {

										for (int m = l + 1; m < cardsToSearch.Count; ++m) {

											if (cardRanks[m] == -1)
												continue;
										
											// The fifth card may also be rank 12 when the fourth
											// is rank 3, so ranks 0,1,2,3,12 in that order count
											// as a run.
											if (cardRanks[l] == cardRanks[m] - 1 || (cardRanks[l] == 3 && cardRanks[m] == 12)) {
											
												List<int> temp = new List<int>();
												List<int> temp_idx = new List<int>();

												temp.Add (cardsToSearch[i]);
												temp.Add (cardsToSearch[j]);
												temp.Add (cardsToSearch[k]);
												temp.Add (cardsToSearch[l]);
												temp.Add (cardsToSearch[m]);

												// Positions refer to cardsToSearch, so they depend
												// on the sorting step above for five-card input.
												temp_idx.Add (i);
												temp_idx.Add (j);
												temp_idx.Add (k);
												temp_idx.Add (l);
												temp_idx.Add (m);
											
												// There is no case for part 1, so checkingPart 1
												// stores nothing and returns false.
												switch (checkingPart) {

												case 0:
													StraightCard.Add (temp);
													StraightCard_Idx.Add (temp_idx);
													break;

												case 2:
													StraightCard_2.Add (temp);
													StraightCard_2_Idx.Add (temp_idx);
													break;

												case 3:
													StraightCard_3.Add (temp);
													StraightCard_3_Idx.Add (temp_idx);
													break;

												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		else {
			// The downward search mirrors the upward one: each next card must be exactly one rank
			// lower, as in ranks 9,8,7,6,5.
			for (int i = 0; i < cardRanks.Count; i++) {
				
				if (cardRanks[i] == -1)
					continue;
				
				for (int j = i + 1; j < cardRanks.Count; j++) {
					
					if (cardRanks[j] == -1)
						continue;
					
					if (cardRanks[i] == cardRanks[j] + 1) {
						
						for (int k = j + 1; k < cardsToSearch.Count; ++k) {
							
							if (cardRanks[k] == -1)
								continue;
							
							if (cardRanks[j] == cardRanks[k] + 1) {
								
								for (int l = k + 1; l < cardsToSearch.Count; ++l) {
									
									if (cardRanks[l] == -1)
										continue;
									
									if (cardRanks[k] == cardRanks[l] + 1) {
										
										for (int m = l + 1; m < cardsToSearch.Count; ++m) {
											
											if (cardRanks[m] == -1)
												continue;
											
											// The same rule as the upward search, read downward:
											// rank 0 followed by rank 12 also completes the run.
											// For example, ranks 3,2,1,0 followed by a card
											// further on with rank 12.
											if (cardRanks[l] == cardRanks[m] + 1 || (cardRanks[l] == 0 && cardRanks[m] == 12)) {
												
												List<int> temp = new List<int>();
												List<int> temp_idx = new List<int>();
												
												temp.Add (cardsToSearch[i]);
												temp.Add (cardsToSearch[j]);
												temp.Add (cardsToSearch[k]);
												temp.Add (cardsToSearch[l]);
												temp.Add (cardsToSearch[m]);

												temp_idx.Add (i);
												temp_idx.Add (j);
												temp_idx.Add (k);
												temp_idx.Add (l);
												temp_idx.Add (m);
												
												switch (checkingPart) {
													
												case 0:
													StraightCard.Add (temp);
													StraightCard_Idx.Add (temp_idx);
													break;
													
												case 2:
													StraightCard_2.Add (temp);
													StraightCard_2_Idx.Add (temp_idx);
													break;
													
												case 3:
													StraightCard_3.Add (temp);
													StraightCard_3_Idx.Add (temp_idx);
													break;
													
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		// Only the list for the requested part decides the result.
		if (checkingPart == 0 && StraightCard.Count != 0)
			return true;
		else if (checkingPart == 2 && StraightCard_2.Count != 0)
			return true;
		else if (checkingPart == 3 && StraightCard_3.Count != 0)
			return true;

		return false;
	}

	/// <summary>
	/// Collects every five-card group that shares one suit (value / 13) into the part 0, 2 or 3
	/// lists. Each card is compared with the one before it, so all five end up in one suit. Six
	/// cards of one suit give C(6,5) = 6 groups.
	/// </summary>
	private bool Check_FlashCard (int checkingPart, List<int> tmpArray) {

		FlashCard.Clear();
		FlashCard_Idx.Clear();
		
		for (int i = 0; i < tmpArray.Count; ++i) {

			// The skip matters here: integer division makes -1 / 13 equal to 0, so an empty slot
			// would otherwise match suit 0.
			if (tmpArray[i] == -1)
				continue;

			for (int j = i + 1; j < tmpArray.Count; ++j) {

				if (tmpArray[j] == -1)
					continue;

				// For example 14 / 13 = 1 and 25 / 13 = 1 share a suit, while 26 / 13 = 2 does
				// not.
				if (tmpArray[i] / 13 == tmpArray[j] / 13) {

					for (int k = j + 1; k < tmpArray.Count; ++k) {

						if (tmpArray[k] == -1)
							continue;

						if (tmpArray[j] / 13 == tmpArray[k] / 13) {

							for (int l = k + 1; l < tmpArray.Count; ++l) {

								if (tmpArray[l] == -1)
									continue;

								if (tmpArray[k] / 13 == tmpArray[l] / 13) {

									for (int m = l + 1; m < tmpArray.Count; ++m) {

										if (tmpArray[m] == -1)
											continue;

										if (tmpArray[l] / 13 == tmpArray[m] / 13) {

											List<int> temp = new List<int>();
											List<int> temp_idx = new List<int>();

											temp.Add (tmpArray[i]);
											temp.Add (tmpArray[j]);
											temp.Add (tmpArray[k]);
											temp.Add (tmpArray[l]);
											temp.Add (tmpArray[m]);

											temp_idx.Add (i);
											temp_idx.Add (j);
											temp_idx.Add (k);
											temp_idx.Add (l);
											temp_idx.Add (m);

											switch (checkingPart) {

											case 0:
												FlashCard.Add (temp);
												FlashCard_Idx.Add (temp_idx);
												break;

											case 2:
												FlashCard_2.Add (temp);
												FlashCard_2_Idx.Add (temp_idx);
												break;

											case 3:
												FlashCard_3.Add (temp);
												FlashCard_3_Idx.Add (temp_idx);
												break;

											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		if (checkingPart == 0 && FlashCard.Count != 0)
			return true;
		else if (checkingPart == 2 && FlashCard_2.Count != 0)
			return true;
		else if (checkingPart == 3 && FlashCard_3.Count != 0)
			return true;

		return false;
	}

	/// <summary>
	/// Pairs each entry of tmpTwoCard with each entry of tmpThreeCard of a different rank to form
	/// five-card groups. The card values come from the lists passed in, but the positions come from
	/// TwoCard_Idx/ThreeCard_Idx (or the _2/_3 versions) at the same i and j. So the passed lists
	/// must run parallel to those index lists. With 2 pairs and 3 triples there are at most 6
	/// results.
	/// </summary>
	private bool Check_ThreeTwoCard (int checkingPart, List<List<int>> tmpTwoCard, List<List<int>> tmpThreeCard) {

		ThreeTwoCard.Clear();
		ThreeTwoCard_Idx.Clear();

		// The part-0 lists have already been cleared when this early exit returns false.
		if (tmpTwoCard.Count == 0 || tmpThreeCard.Count == 0)
			return false;
		
		for (int i = 0; i < tmpTwoCard.Count; ++i) {

			for (int j = 0; j < tmpThreeCard.Count; ++j) {

				// Comparing only the first card of each group stands for the whole group when each
				// group holds a single rank, as Check_ThreeCard's triples do. This excludes a pair
				// and a triple of the same rank.
				int a = tmpTwoCard[i][0] % 13;
				int b = tmpThreeCard[j][0] % 13;

				if (a != b) {

					List<int> temp = new List<int>();
					List<int> temp_idx = new List<int>();
					
					temp.Add (tmpTwoCard[i][0]);
					temp.Add (tmpTwoCard[i][1]);
					temp.Add (tmpThreeCard[j][0]);
					temp.Add (tmpThreeCard[j][1]);
					temp.Add (tmpThreeCard[j][2]);

					// The positions are chosen per part because each part keeps its own index
					// lists. Part 1 has no case, so it adds nothing.
					switch (checkingPart) {

					case 0:
						temp_idx.Add (TwoCard_Idx[i][0]);
						temp_idx.Add (TwoCard_Idx[i][1]);
						temp_idx.Add (ThreeCard_Idx[j][0]);
						temp_idx.Add (ThreeCard_Idx[j][1]);
						temp_idx.Add (ThreeCard_Idx[j][2]);

						ThreeTwoCard.Add (temp);
						ThreeTwoCard_Idx.Add (temp_idx);
						break;

					case 2:
						temp_idx.Add (TwoCard_2_Idx[i][0]);
						temp_idx.Add (TwoCard_2_Idx[i][1]);
						temp_idx.Add (ThreeCard_2_Idx[j][0]);
						temp_idx.Add (ThreeCard_2_Idx[j][1]);
						temp_idx.Add (ThreeCard_2_Idx[j][2]);

						ThreeTwoCard_2.Add (temp);
						ThreeTwoCard_2_Idx.Add (temp_idx);
						break;

					case 3:
						temp_idx.Add (TwoCard_3_Idx[i][0]);
						temp_idx.Add (TwoCard_3_Idx[i][1]);
						temp_idx.Add (ThreeCard_3_Idx[j][0]);
						temp_idx.Add (ThreeCard_3_Idx[j][1]);
						temp_idx.Add (ThreeCard_3_Idx[j][2]);

						ThreeTwoCard_3.Add (temp);
						ThreeTwoCard_3_Idx.Add (temp_idx);
						break;

					}
				}
			}
		}

		if (checkingPart == 0 && ThreeTwoCard.Count != 0)
			return true;
		else if (checkingPart == 2 && ThreeTwoCard_2.Count != 0)
			return true;
		else if (checkingPart == 3 && ThreeTwoCard_3.Count != 0)
			return true;

		return false;
	}
	
	/// <summary>
	/// Collects every group of four same-rank cards into the part 0, 2 or 3 lists, using the same
	/// nested-index scheme as Check_ThreeCard. The return value tells whether the requested part's
	/// list is non-empty.
	/// </summary>
	private bool Check_FourCard (int checkingPart, List<int> tmpArray){

		FourCard.Clear();
		FourCard_Idx.Clear();

		for (int i = 0; i < tmpArray.Count; ++i) {

			if (tmpArray[i] == -1)
				continue;

			for (int j = i + 1; j < tmpArray.Count; ++j) {

				if (tmpArray[j] == -1)
					continue;

				// a is the rank every later card must equal. c and d are compared with a, not with
				// each other.
				int a = tmpArray[i] % 13;
				int b = tmpArray[j] % 13;

				if (a == b) {

					for (int k = j + 1; k < tmpArray.Count; ++k) {

						if (tmpArray[k] == -1)
							continue;

						int c = tmpArray[k] % 13;

						if (a == c) {

							for (int l = k + 1; l < tmpArray.Count; ++l) {

								if (tmpArray[l] == -1)
									continue;

								int d = tmpArray[l] % 13;

								if (a == d) {

									List<int> temp = new List<int>();
									List<int> temp_idx = new List<int>();

									temp.Add (tmpArray[i]);
									temp.Add (tmpArray[j]);
									temp.Add (tmpArray[k]);
									temp.Add (tmpArray[l]);
								
									temp_idx.Add (i);
									temp_idx.Add (j);
									temp_idx.Add (k);
									temp_idx.Add (l);
								
									switch (checkingPart) {

									case 0:
										FourCard.Add (temp);
										FourCard_Idx.Add (temp_idx);
										break;

									case 2:
										FourCard_2.Add (temp);
										FourCard_2_Idx.Add (temp_idx);
										break;

									case 3:
										FourCard_3.Add (temp);
										FourCard_3_Idx.Add (temp_idx);
										break;

									}
								}
							}
						}
					}
				}
			}
		}

		if (checkingPart == 0 && FourCard.Count != 0)
			return true;
		else if (checkingPart == 2 && FourCard_2.Count != 0)
			return true;
		else if (checkingPart == 3 && FourCard_3.Count != 0)
			return true;

		return false;
	}

	/// <summary>
	/// Keeps the straights whose five cards share one suit. Each straight i is checked by dividing
	/// its codes by 13. Its positions are copied from the part's StraightCard index list at the
	/// same i, so tmpStraightCard must be the matching StraightCard list. It returns false at once
	/// if either input list is empty.
	/// </summary>
	private bool Check_StraightFlashCard (int checkingPart, List<List<int>> tmpStraightCard, List<List<int>> tmpFlashCard) {

		StraightFlashCard.Clear();
		StraightFlashCard_Idx.Clear();

		if (tmpStraightCard.Count == 0 || tmpFlashCard.Count == 0)
			return false;

		for (int i = 0; i < tmpStraightCard.Count; ++i) {

			int a = tmpStraightCard[i][0] / 13;
			int b = tmpStraightCard[i][1] / 13;
			int c = tmpStraightCard[i][2] / 13;
			int d = tmpStraightCard[i][3] / 13;
			int e = tmpStraightCard[i][4] / 13;

			// For example 13,14,15,16,17 all divide to suit 1 and pass, but a single card from
			// another suit rejects the straight.
			if (a == b && a == c && a == d && a == e) {

				List<int> temp = new List<int>();
				List<int> temp_idx = new List<int>();

				temp.Add (tmpStraightCard[i][0]);
				temp.Add (tmpStraightCard[i][1]);
				temp.Add (tmpStraightCard[i][2]);
				temp.Add (tmpStraightCard[i][3]);
				temp.Add (tmpStraightCard[i][4]);

				switch (checkingPart) {

				case 0:
					temp_idx.Add (StraightCard_Idx[i][0]);
					temp_idx.Add (StraightCard_Idx[i][1]);
					temp_idx.Add (StraightCard_Idx[i][2]);
					temp_idx.Add (StraightCard_Idx[i][3]);
					temp_idx.Add (StraightCard_Idx[i][4]);

					StraightFlashCard.Add (temp);
					StraightFlashCard_Idx.Add (temp_idx);
					break;

				case 2:
					temp_idx.Add (StraightCard_2_Idx[i][0]);
					temp_idx.Add (StraightCard_2_Idx[i][1]);
					temp_idx.Add (StraightCard_2_Idx[i][2]);
					temp_idx.Add (StraightCard_2_Idx[i][3]);
					temp_idx.Add (StraightCard_2_Idx[i][4]);

					StraightFlashCard_2.Add (temp);
					StraightFlashCard_2_Idx.Add (temp_idx);
					break;

				case 3:
					temp_idx.Add (StraightCard_3_Idx[i][0]);
					temp_idx.Add (StraightCard_3_Idx[i][1]);
					temp_idx.Add (StraightCard_3_Idx[i][2]);
					temp_idx.Add (StraightCard_3_Idx[i][3]);
					temp_idx.Add (StraightCard_3_Idx[i][4]);

					StraightFlashCard_3.Add (temp);
					StraightFlashCard_3_Idx.Add (temp_idx);
					break;

				}
			}
		}

		if (checkingPart == 0 && StraightFlashCard.Count != 0)
			return true;
		else if (checkingPart == 2 && StraightFlashCard_2.Count != 0)
			return true;
		else if (checkingPart == 3 && StraightFlashCard_3.Count != 0)
			return true;

		return false;
	}

	/// <summary>
	/// Collects groups of five cards sharing one rank into the part 0, 2 or 3 lists. A match needs
	/// at least five values in tmpArray with equal value % 13.
	/// </summary>
	private bool Check_FiveCard (int checkingPart, List<int> tmpArray) {

		FiveCard.Clear();
		FiveCard_Idx.Clear();

		for (int i = 0; i < tmpArray.Count; ++i) {

			if (tmpArray[i] == -1)
				continue;

			for (int j = i + 1; j < tmpArray.Count; ++j) {

				if (tmpArray[j] == -1)
					continue;

				int a = tmpArray[i] % 13;
				int b = tmpArray[j] % 13;

				if (a == b) {

					for (int k = j + 1; k < tmpArray.Count; ++k) {

						if (tmpArray[k] == -1)
							continue;

						int c = tmpArray[k] % 13;

						if (a == c) {

							for (int l = k + 1; l < tmpArray.Count; ++l) {

								if (tmpArray[l] == -1)
									continue;

								int d = tmpArray[l] % 13;

								if (a == d) {

									for (int m = l + 1; m < tmpArray.Count; ++m) {

										if (tmpArray[m] == -1)
											continue;

										int e = tmpArray[m] % 13;

										if (a == e) {

											List<int> temp = new List<int>();
											List<int> temp_idx = new List<int>();

											temp.Add (tmpArray[i]);
											temp.Add (tmpArray[j]);
											temp.Add (tmpArray[k]);
											temp.Add (tmpArray[l]);
											temp.Add (tmpArray[m]);

											temp_idx.Add (i);
											temp_idx.Add (j);
											temp_idx.Add (k);
											temp_idx.Add (l);
											temp_idx.Add (m);

											switch (checkingPart) {

											case 0:
												FiveCard.Add (temp);
												FiveCard_Idx.Add (temp_idx);
												break;

											case 2:
												FiveCard_2.Add (temp);
												FiveCard_2_Idx.Add (temp_idx);
												break;

											case 3:
												FiveCard_3.Add (temp);
												FiveCard_3_Idx.Add (temp_idx);
												break;

											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		if (checkingPart == 0 && FiveCard.Count != 0)
			return true;
		else if (checkingPart == 2 && FiveCard_2.Count != 0)
			return true;
		else if (checkingPart == 3 && FiveCard_3.Count != 0)
			return true;


		return false;
	}

	/// <summary>
	/// Rebuilds the working list from cardIndexList together with each slot's position. It then
	/// blanks with -1 every slot named in selectedCards_3, selectedCards_2 and selectedCards_1, so
	/// the Check_ methods skip cards already used.
	/// </summary>
	void GetRestCards() {

		CardIndexListTemp.Clear ();
		CardIndexListTemp_Idx.Clear ();

		for (int i = 0; i < cardIndexList.Count; ++i) {

			CardIndexListTemp.Add (cardIndexList[i]);
			CardIndexListTemp_Idx.Add (i);
		}

		for (int i = 0; i < selectedCards_3.Count; ++i) {

			// Entries in the selectedCards lists are 1-based positions, so a value of 3 blanks
			// slot 2. RemoveAt followed by Insert at the same index replaces the value in place,
			// keeping the list length and every other slot's position unchanged.
			CardIndexListTemp.RemoveAt (selectedCards_3[i] - 1);
			CardIndexListTemp.Insert (selectedCards_3[i] - 1, -1);

			CardIndexListTemp_Idx.RemoveAt (selectedCards_3[i] - 1);
			CardIndexListTemp_Idx.Insert (selectedCards_3[i] - 1, -1);

		}

		for (int i = 0; i < selectedCards_2.Count; ++i) {

			CardIndexListTemp.RemoveAt (selectedCards_2[i] - 1);
			CardIndexListTemp.Insert (selectedCards_2[i] - 1, -1);

			CardIndexListTemp_Idx.RemoveAt (selectedCards_2[i] - 1);
			CardIndexListTemp_Idx.Insert (selectedCards_2[i] - 1, -1);
		}

		for (int i = 0; i < selectedCards_1.Count; ++i) {

			CardIndexListTemp.RemoveAt (selectedCards_1[i] - 1);
			CardIndexListTemp.Insert (selectedCards_1[i] - 1, -1);

			CardIndexListTemp_Idx.RemoveAt (selectedCards_1[i] - 1);
			CardIndexListTemp_Idx.Insert (selectedCards_1[i] - 1, -1);
		}

		// Resetting every cursor makes the next Touch_ call start from the first stored
		// combination.
		curTwoCardIndex = 0;
		curTwoTwoCardIndex = 0;
		curThreeCardIndex = 0;
		curStraightCardIndex = 0;
		curFlashCardIndex = 0;
		cur3Card2CardIndex = 0;
		curFourCardIndex = 0;
		curStraightFlashCardIndex = 0;
		curFiveCardIndex = 0;
	}

	/// <summary>
	/// Each tap shows the next stored pair and wraps around. With 3 pairs, taps show entries
	/// 0,1,2,0 and so on. At least one pair must be stored, because with none, entry 0 of
	/// TwoCard_Idx throws ArgumentOutOfRangeException.
	/// </summary>
	public void Touch_TwoCard () {

		if (curTwoCardIndex == TwoCard.Count)
			curTwoCardIndex = 0;

		// Lowering every card first leaves only the current combination raised.
		PushDownAllCard ();

		// The stored positions are CardList indices, so the right card objects are raised only if
		// the list searched for part 0 followed CardList order.
		PushUpCard ( CardList[TwoCard_Idx[curTwoCardIndex][0]] );
		PushUpCard ( CardList[TwoCard_Idx[curTwoCardIndex][1]] );

		curTwoCardIndex ++;
	}

	/// <summary>
	/// Same cycle as Touch_TwoCard, but it raises the four cards of a two-pair entry.
	/// </summary>
	public void Touch_TwoTwoCard () {
		
		if (curTwoTwoCardIndex == TwoTwoCard.Count)
			curTwoTwoCardIndex = 0;
		
		PushDownAllCard ();
		
		PushUpCard ( CardList[TwoTwoCard_Idx[curTwoTwoCardIndex][0]] );
		PushUpCard ( CardList[TwoTwoCard_Idx[curTwoTwoCardIndex][1]] );
		PushUpCard ( CardList[TwoTwoCard_Idx[curTwoTwoCardIndex][2]] );
		PushUpCard ( CardList[TwoTwoCard_Idx[curTwoTwoCardIndex][3]] );
		
		curTwoTwoCardIndex ++;
	}

	/// <summary>
	/// Cycles through the triples from Check_ThreeCard, three cards at a time.
	/// </summary>
	public void Touch_ThreeCard () {

		if (curThreeCardIndex == ThreeCard.Count)
			curThreeCardIndex = 0;
		
		PushDownAllCard ();
		
		PushUpCard ( CardList[ThreeCard_Idx[curThreeCardIndex][0]] );
		PushUpCard ( CardList[ThreeCard_Idx[curThreeCardIndex][1]] );
		PushUpCard ( CardList[ThreeCard_Idx[curThreeCardIndex][2]] );


		curThreeCardIndex ++;
	}

	/// <summary>
	/// Cycles through the stored straights. For five-card input those positions came from the
	/// sorted list, not from CardList order.
	/// </summary>
	public void Touch_StraightCard () {

		if (curStraightCardIndex == StraightCard.Count)
			curStraightCardIndex = 0;

		PushDownAllCard ();

		PushUpCard ( CardList[StraightCard_Idx[curStraightCardIndex][0]] );
		PushUpCard ( CardList[StraightCard_Idx[curStraightCardIndex][1]] );
		PushUpCard ( CardList[StraightCard_Idx[curStraightCardIndex][2]] );
		PushUpCard ( CardList[StraightCard_Idx[curStraightCardIndex][3]] );
		PushUpCard ( CardList[StraightCard_Idx[curStraightCardIndex][4]] );

		curStraightCardIndex ++;
	}

	/// <summary>
	/// Cycles through the five-card suit groups stored for part 0.
	/// </summary>
	public void Touch_FlashCard () {

		if (curFlashCardIndex == FlashCard.Count)
			curFlashCardIndex = 0;

		PushDownAllCard ();
		
		PushUpCard ( CardList[FlashCard_Idx[curFlashCardIndex][0]] );
		PushUpCard ( CardList[FlashCard_Idx[curFlashCardIndex][1]] );
		PushUpCard ( CardList[FlashCard_Idx[curFlashCardIndex][2]] );
		PushUpCard ( CardList[FlashCard_Idx[curFlashCardIndex][3]] );
		PushUpCard ( CardList[FlashCard_Idx[curFlashCardIndex][4]] );

		curFlashCardIndex ++;
	}

	/// <summary>
	/// Cycles through the pair-plus-triple groups. cur3Card2CardIndex wraps back to 0 once it
	/// reaches the list's count.
	/// </summary>
	public void Touch_ThreeTwoCard () {

		if (cur3Card2CardIndex == ThreeTwoCard.Count)
			cur3Card2CardIndex = 0;

		PushDownAllCard ();
		PushUpCard ( CardList[ThreeTwoCard_Idx[cur3Card2CardIndex][0]] );
		PushUpCard ( CardList[ThreeTwoCard_Idx[cur3Card2CardIndex][1]] );
		PushUpCard ( CardList[ThreeTwoCard_Idx[cur3Card2CardIndex][2]] );
		PushUpCard ( CardList[ThreeTwoCard_Idx[cur3Card2CardIndex][3]] );
		PushUpCard ( CardList[ThreeTwoCard_Idx[cur3Card2CardIndex][4]] );


		cur3Card2CardIndex ++;
	}

	/// <summary>
	/// Cycles through the four-of-a-kind groups stored for part 0.
	/// </summary>
	public void Touch_FourCard () {

		if (curFourCardIndex == FourCard.Count)
			curFourCardIndex = 0;

		PushDownAllCard ();

		PushUpCard ( CardList[FourCard_Idx[curFourCardIndex][0]] );
		PushUpCard ( CardList[FourCard_Idx[curFourCardIndex][1]] );
		PushUpCard ( CardList[FourCard_Idx[curFourCardIndex][2]] );
		PushUpCard ( CardList[FourCard_Idx[curFourCardIndex][3]] );


		curFourCardIndex ++;
	}

	/// <summary>
	/// Cycles through the straights that passed the suit check.
	/// </summary>
	public void Touch_StraightFlashCard () {

		if (curStraightFlashCardIndex == StraightFlashCard.Count)
			curStraightFlashCardIndex = 0;

		PushDownAllCard ();

		PushUpCard ( CardList[StraightFlashCard_Idx[curStraightFlashCardIndex][0]] );
		PushUpCard ( CardList[StraightFlashCard_Idx[curStraightFlashCardIndex][1]] );
		PushUpCard ( CardList[StraightFlashCard_Idx[curStraightFlashCardIndex][2]] );
		PushUpCard ( CardList[StraightFlashCard_Idx[curStraightFlashCardIndex][3]] );
		PushUpCard ( CardList[StraightFlashCard_Idx[curStraightFlashCardIndex][4]] );


		curStraightFlashCardIndex ++;
	}

	/// <summary>
	/// Cycles through the five-of-a-rank groups. nFiveCardTouchCount also counts every tap and is
	/// not reset here.
	/// </summary>
	public void Touch_FiveCard () {

		if (curFiveCardIndex == FiveCard.Count)
			curFiveCardIndex = 0;

		PushDownAllCard ();
		if (nFiveCardTouchCount == 2) {
			nFiveCardTouchCount = nFiveCardTouchCount;
		}
		nFiveCardTouchCount ++;

		PushUpCard ( CardList[FiveCard_Idx[curFiveCardIndex][0]] );
		PushUpCard ( CardList[FiveCard_Idx[curFiveCardIndex][1]] );
		PushUpCard ( CardList[FiveCard_Idx[curFiveCardIndex][2]] );
		PushUpCard ( CardList[FiveCard_Idx[curFiveCardIndex][3]] );
		PushUpCard ( CardList[FiveCard_Idx[curFiveCardIndex][4]] );

		curFiveCardIndex ++;
	}

	/// <summary>
	/// Finds the child named "ReadyButton" under this object's parent and deactivates it. The Find
	/// throws NullReferenceException if no such child exists.
	/// </summary>
	void HideReadyButton() {
		UISprite btnReady = transform.parent.Find("ReadyButton").gameObject.GetComponent<UISprite>();
		btnReady.gameObject.SetActive(false);
	}

	/// <summary>
	/// Coroutine that deals the card objects one by one, 0.06 seconds apart. Each card is set up
	/// with its tweens and events and then appended to CardList. Because they are appended in
	/// creation order, CardList[i] is the object named "Card" + (i + 1), which is the indexing the
	/// Touch_ methods rely on.
	/// </summary>
	IEnumerator InitCardWithAnimation()
	{
		int layer = 1;
		// int.Parse throws FormatException if the stored preference is not a number.
		int gameMode = int.Parse (GetPrefs ("CardGameMode"));

		// A game mode value of 5 deals 16 cards; any other value deals 13.
		if (gameMode == 5) 
			maxCardCount = 16;
		else 
			maxCardCount = 13;

		maxPlayers = int.Parse (GetPrefs ("ManCount"));

		for(int i = 1;i<maxCardCount+1;i++)
		{
			GameObject cardPrefab = Resources.Load("Prefabs/Card1") as GameObject;
			oneCard = UnityEngine.Object.Instantiate<GameObject>(cardPrefab);
			Sprite[] cardSprites = Resources.LoadAll<Sprite>("Res/New/GamePlay/SmallCard");
			// Every card starts on the sprite at index 54 of the loaded sheet, so the sheet needs
			// at least 55 sprites.
			oneCard.GetComponent<UI2DSprite>().sprite2D = cardSprites[54];
			widthCard = oneCard.GetComponent<UI2DSprite>().width;
			// Assigning transform.parent keeps the world transform, so scale and position are
			// reset to local values right after.
			oneCard.transform.parent = this.transform;
			oneCard.name = "Card" + i.ToString();
			oneCard.transform.localScale = new Vector3(1, 1, 1);
			oneCard.transform.localPosition = new Vector3(0, 0, 0);
			// The prefab must carry at least two TweenScale components. ts[0] is also the one
			// whose finish event is hooked below.
			TweenScale[] ts = oneCard.GetComponents<TweenScale>();
			ts[0].delay = 1.2f;
			ts[1].delay = 1.5f;
			TweenPosition tp = oneCard.GetComponent<TweenPosition>();
			// x and y are fields. x is not reset here, so each call keeps advancing from where the
			// last card ended.
			tp.to = new Vector3(x, y, 0);
			EventDelegate.Parameter[] param = new EventDelegate.Parameter[1];
			param[0] = MakeParameter(oneCard.gameObject, typeof(GameObject));
			// When the first scale tween finishes, FinishedRotateAnimation is invoked with this
			// card's GameObject as its argument.
			SetActionFinishedEvent(oneCard, "FinishedRotateAnimation", null, param);
			SetButtonEvent(oneCard, "TouchCard");
			oneCard.SetActive(true);

			// StartBackMusic runs only when the "effectmusic" preference is exactly "on"; any
			// other value calls StopBackMusic.
			if (GetPrefs("effectmusic") == "on")
				StartBackMusic(oneCard.name);
			else
				StopBackMusic(oneCard.name);

			yield return new WaitForSeconds(0.06f);
			// Cards overlap by half a width. With a width of 100, the targets run x, x+50, x+100
			// and so on.
			x += widthCard / 2f;
			// layer grows by one per card, so card 1 gets +1, card 2 +2 and so on. Each later card
			// draws over the one before.
			oneCard.GetComponent<UI2DSprite>().depth += layer;
			layer ++;
			CardList.Add(oneCard);
		}
	}
	
	/// <summary>
	/// Wraps an object and its expected type so it can be passed as an argument through an
	/// EventDelegate.
	/// </summary>
	EventDelegate.Parameter MakeParameter(UnityEngine.Object _value, System.Type _type)
	{
		return new EventDelegate.Parameter() { obj = _value, expectedType = _type };
	}

	/// <summary>
	/// Builds an EventDelegate for methodName on targete, or on this object when targete is null.
	/// It copies paramList into the delegate's own parameters array by position and adds it to the
	/// first TweenScale's onFinished. A paramList longer than that array throws
	/// IndexOutOfRangeException.
	/// </summary>
	public void SetActionFinishedEvent(GameObject curObject, string methodName,
		MonoBehaviour targete = null, EventDelegate.Parameter[] paramList = null)
	{
		TweenScale[] tweens = curObject.GetComponents<TweenScale>();
		// An object with no TweenScale gets no hook and the method returns quietly.
		if (tweens.Length == 0) return;
		if (tweens == null) return;
		
		EventDelegate tmpEvent;
		
		if (targete == null)
			tmpEvent = new EventDelegate(this, methodName);
		else
			tmpEvent = new EventDelegate(targete, methodName);
		
		if (paramList != null)
		{
			for (int i = 0; i < paramList.Length; i++)
			{
				tmpEvent.parameters[i] = paramList[i];
			}
		}
		
		EventDelegate.Add(tweens[0].onFinished, tmpEvent);
	}

	/// <summary>
	/// Builds an EventDelegate the same way as SetActionFinishedEvent, but adds it to the object's
	/// UIButton onClick. If the object has no UIButton, nothing is attached.
	/// </summary>
	public void SetButtonEvent(GameObject curObject, string methodName,
		MonoBehaviour targete = null, EventDelegate.Parameter[] paramList = null)
	{
		UIButton button = curObject.GetComponent<UIButton>();
		if (button == null) return;
		EventDelegate tmpEvent;
		if (targete == null)
			tmpEvent = new EventDelegate(this, methodName);
		else
			tmpEvent = new EventDelegate(targete, methodName);
		
		if (paramList != null)
		{
			for (int i = 0; i < paramList.Length; i++)
			{
				tmpEvent.parameters[i] = paramList[i];
			}
		}
		
		EventDelegate.Add(button.onClick, tmpEvent);
	}
}
