/*
 * Modifier panel kinds, implicitly numbered from AddMoves at 0 to Dough at 19.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

public enum LDModifyerPanelType
{
	AddMoves,
	Block,
	Chocolate,
	Cookie,
	Flowerbed,
	GumJar,
	Gum,
	Honey,
	Jar,
	Liquorice,
	LiquoriceStatic,
	PiecesGoal,
	Undertile,
	Tile,
	Wall,
	Blanket,
	Bird,
	BonusesGoal,
	Penguins,
	Dough
}
