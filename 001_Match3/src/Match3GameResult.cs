using System;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;
using DG.Tweening;
using Expeditions.Map.Exploration;
using Facebook.Unity;
using Match3;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = System.Object;


	public enum Match3GameResult
	{
		/// <summary>
		/// GameOn is 0, so a default result means the game is still on.
		/// </summary>
		GameOn,		// игра далеко не закончена
		PlayerWin,	// игрок выиграл
		PlayerLose,	// игрок проиграл
		PlayerExit	// игрок вышел сам
	}
