/*
 * Command kinds numbered 0 to 20, one for each place, add, clear or modify action on a level.
 */
using Match3;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;


public enum LDCommandType
{
	/// <summary>
	/// Values are explicit and gap-free, running from 0 to 20.
	/// </summary>
	PlaceIngridient = 0,
	PlaceIngridientOut = 1,
	PlaceBee = 2,
	PlaceGumJar = 3,
	PlaceJam = 4,
	PlaceTile = 5,
	PlaceUndertile = 6,
	AddCell = 7,
	ClearCell = 8,
	PlacePiece = 9,
	AddModifyer = 10,
	ClearPiece = 11,
	AddSpecial = 12,
	PlaceWall = 13,
	ModifyJar = 14,
	PlaceBlanket = 15,
	PlaceGenerator = 16,
	PlaceFlowerbed = 17,
	AddBirdTarget = 18,
	PlaceTeleport = 19,
	PlaceDonutBox = 20,
}
