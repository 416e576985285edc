using Match3;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Describes one level's board and settings. Besides the getters it has three setters,
/// SetContextType, SetLoopIndex and SetGroupID, whose values implementations can use in later
/// lookups.
/// </summary>
public interface ILevelStructure
	{
		/// <summary>
		/// Tell structure how exactly this match3 context will look like
		/// </summary>
		/// <param name="type"></param>
		void SetContextType(Match3ContextType type);

		/// <summary>
		/// Every per-cell getter below takes x before y.
		/// </summary>
		int GetWidth();
		int GetHeight();

		/// <summary>
		/// Returns type of cell
		/// 0 - not available
		/// 1 - available
		/// 
		/// If there is must be a pit - it still uses 1 as the value
		/// But then it also needs to get ChipType with GetChipType function and if chipType != 0 it's pit
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		int GetFieldValue(int x, int y);

		/// <summary>
		/// Returns what color chip is predefined in this cell (0 if none)
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		int GetChipType(int x, int y);

		/// <summary>
		/// Returns weights of availability of each in-game-generated color chips for this level (NOT TO BE CONFUSED WITH cell color!!!!)
		/// Special weight ChipColor.Transparent is a weight of unbreakable chip generation
		/// </summary>
		/// <returns></returns>
		Dictionary<ChipColor, float> GetAvailableColorsByWeights();

		/// <summary>
		/// Returns the index of this level to know a bit about what procedurally generated data should look like (for cases when it's meant to be consistent during different generations)
		/// </summary>
		/// <returns></returns>
		int GetLevelInd();

		/// <summary>
		/// Returns weight of Unbreakable chip generation (to get it the color should be ChipColor.Transparent)
		/// If color is in GetAvailableColorsByWeights() - it can't be here
		/// </summary>
		/// <returns></returns>
		float GetUnbreakableWeight();

		/// <summary>
		/// Returns weight of generation of a Violet chambeleon with the propper 'absorb N colors' number
		/// </summary>
		/// <returns></returns>
		float GetVioletGenWeight();

		/// <summary>
		/// Returns what tile is predefined for certain cell
		/// </summary>
		/// <returns></returns>
		int GetTunerTile(int x, int y);

		/// <summary>
		/// If tunner mode is enabled this should return tunning modifier (not yet clear how it's going to be used, but still better be tunable from here than somewhere else)
		/// In normal mode returns 0
		/// </summary>
		/// <returns></returns>
		int GetModifier(int x, int y);

		/// <summary>
		/// If tunner mode is enabled this returns what special gem is here predefined
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		int GetSpecials(int x, int y);
		int GetTunerWax(int x, int y);
		FlowerbedObjectData GetFlowerbed(int x, int y);
		WallObjectData GetWall(int x, int y);
		IngredientObjectData GetIngredient(int x, int y);
		int GetGumJar(int x, int y);

		/// <summary>
		/// Min and max counts come in pairs, one pair per element kind; new kinds should follow the
		/// same pattern.
		/// </summary>
		int GetIceCreamMin();
		int GetIceCreamMax();
		int GetGumMin();
		int GetGumMax();
		int GetBlockMin();
		int GetBlockMax();
		int GetCookieMin();
		int GetCookieMax();
		int GetBombMin();
		int GetBombMax();
		int GetMagicBallMin();
		int GetMagicBallMax();
		int GetOwlMin();
		int GetOwlMax();
		int GetPredefinedCount(int type);
		int GetTimeBombTicks();

		bool HasJam(int x, int y);

		UndertileObjectData GetUndertileObjectData(int x, int y);

		bool IsBlockingHoles();
		bool IsDiagonalFallAllowed();
		bool IsCreateWithEmpty();

		bool IsSetInConfig(int x, int y);

		int GetMovesCount();

		LevelTasksDataContainer GetLevelTasksData();

		bool NeedShuffleSpecials();
		bool IsHardLevel();

		/// <summary>
		/// The remaining charging mechanism getters describe a single mechanism per level: one
		/// color, one position and one required value.
		/// </summary>
		bool IsChargingMechanismExists();
		ChipColor GetChargingMechanismColor();
		IPoint GetChargingMechanismPosition();
		int GetChargingMechanismNeedValue();

		int GetVersion(); 
		int GetBonusAccumulation();
		int GetBonusComboAccumulation();

		int GetLicoriceMin();
		int GetLicoriceMax();

		int GetJarProbability();
		/// <summary>
		/// Jar generate types come as a list per cell, so one cell can hold several.
		/// </summary>
		List<JarGenerateType> GetJarGenerateTypes(int posX, int posY);
		
		// 0 = off, 1 = on
		bool IsJarAsSpawner(int x, int y);
		bool IsJar(int x, int y);
		
		IMatch3LevelParameters GetParams();
		uint GetRandomSeed();
		
		bool IsOwlSpecialTarget(int x, int y);
		
		/// <summary>
		/// Teleports come as one list for the whole level, unlike the per-cell getters used for
		/// other objects.
		/// </summary>
		List<TeleportObjectData> GetTeleportsData();

		/// <summary> Устанавливает глобальный индекс цикла для уровней, в которых настроены индивидуальные элементы в циклах  </summary>
		void SetLoopIndex(int loopIndex);
		/// <summary>
		/// The getter and setter differ in capitalisation (Id versus ID), and implementers must
		/// match each name exactly.
		/// </summary>
		string GetGroupId();
		void SetGroupID(string value);
}
