/*
 * Declares a prize contract: a read-only rarity ranked from Common 1 to Rare 3, plus methods for
 * the prize.
 */
using System;
using UnityEngine;

[Serializable]
public enum PrizeRarity
{
	Common = 1,
	Moderate = 2,
	Rare = 3
}

public interface IPrize 
{
	PrizeRarity PrizeRarity { get; }
	
	IPrize GivePlayerPrize();
	void DoMessageActions();
	void AddToUi(GameObject obj);
	bool HasAlreadyGotPrize();
	float StartWheelIconAnimation();
	IPrize Copy();
}
