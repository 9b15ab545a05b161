using UnityEngine;

/// <summary>
/// Key names for saved PlayerPrefs values. Changing a value makes the game lose data saved under
/// the old key.
/// </summary>
public static class AllPlayerPreffKeys {
	/// <summary>
	/// ID игрока
	/// </summary>
	public const string ID = "PLAYER_ID";
	/// <summary>
	/// Сколько игр сыграл
	/// </summary>
	public const string GAMES_PLAYED = "GAMES_PLAYED";
	/// <summary>
	/// Сколько раз запускалось приложение
	/// </summary>
	public const string APP_STARTED = "APP_STARTED";
	/// <summary>
	/// Сколько врагов убили
	/// </summary>
	public const string ENEMIES_KILLED = "ENEMIES_KILLED";
	/// <summary>
	/// Сколько построили башен(SceneMenu)
	/// </summary>
	public const string TOWERS_BUILD = "TOWERS_BUILD";
	/// <summary>
	/// Сколько попродали башен(SceneMenu)
	/// </summary>
	public const string TOWERS_SOLD = "TOWERS_SOLD";
	/// <summary>
	/// Сколько потратили энергии(SceneMenu)
	/// </summary>
	public const string ENERGY_SPENT = "ENERGY_SPENT";
	/// <summary>
	/// Сколько раз игру закончили строго победно(SceneMenu)
	/// </summary>
	//Victory Ending
	public const string GAMES_WON = "GAMES_WON";
	/// <summary>
	/// Сколько душ потерял игрок(SceneMenu)
	/// </summary>
	public const string SOULS_LOST = "SOULS_LOST";
	/// <summary>
	/// Сколько золота за все время проведения (SceneMenu)
	/// </summary>
	public const string GOLD_EARNED = "GOLD_EARNED";
	/// <summary>
	/// Сколько золота купил игрок
	/// </summary>
	public const string GOLD_BOUGHT = "GOLD_BOUGHT";
	/// <summary>
	/// Сколько золота получил игрок за рекламу
	/// </summary>
	public const string GOLD_ADVETISED = "GOLD_ADVETISED";
	/// <summary>
	/// Сколько кристаллов заработал игрок (SceneMenu)
	/// </summary>
	public const string CRYSTAL_EARNED = "CRYSTAL_EARNED";
	/// <summary>
	/// Сколько кристаллов купил игрок
	/// </summary>
	public const string CRYSTAL_BOUGHT = "CRYSTAL_BOUGHT";
	/// <summary>
	/// сколько потратили золота(SceneMenu)
	/// </summary>
	public const string GOLD_SPENT = "GOLD_SPENT";
	/// <summary>
	/// Макс урон за игру(SceneMenu)
	/// </summary>
	public const string MAX_DAMAGE = "MAX_DAMAGE";
	//Finished with more souls
	public const string FINISHED_WITH_MORE_SOULS = "FINISHED_WITH_MORE_SOULS";
	/// <summary>
	/// Максимум энергии (SceneMenu)
	/// </summary>
	public const string MAX_ENERGY = "MAX_ENERGY";
	/// <summary>
	/// Какие номера волн были пройдены (SceneMenu)
	/// </summary>
	public const string WAVES_ELEMINATED = "WAVES_ELEMINATED";
	/// <summary>
	/// Номера уровней пройденных
	/// </summary>
	public const string LEVELS_COMPLETED = "LEVELS_COMPLETED";
	#region Панель для тестирования
	/// <summary>
	/// Панель для тестирования открытия двери
	/// </summary>
	public const string DOOR_OPENED = "door_opened";
	/// <summary>
	/// Сколько времени игрок проводит на экране выбора миссии в секундах
	/// </summary>
	public const string MISSION_SELECTION_TIME = "MISSION_SELECTION_TIME";
	/// <summary>
	/// Сколько времени игрок проводит на панели прототипов в секундах
	/// </summary>
	public const string PROTOTYPE_PANEL_TIME = "PROTOTYPE_PANEL_TIME";
	public const string APP_TIME = "APP_TIME";
	public const string GAME_TIME = "GAME_TIME";

	public static string LevelTriesKey (int level) {
		// For example, level 3 gives "LEVEL_3_TRIES".
		return "LEVEL_" + level + "_TRIES";
	}
	/// <summary>
	/// Тип ключа для модуля: куплен, использован или выигран
	/// </summary>
	public enum ModeKeyType {
		/// <summary>
		/// Keys use the case names below, not the numeric enum values.
		/// </summary>
		USES, WINS, BUY
	}

	/// <summary>
	/// Ключ для модуля: сколько раз куплен, использован и выигран
	/// </summary>
	public static string ModeKey (ModulePrototype mod, ModeKeyType type) {
		// The key is built from the runtime type name. For a module of type X, BUY gives "X_BUY".
		// Two module types that share a name share keys.
		string output = mod.GetType().Name + "_";
		switch (type)
		{
			case ModeKeyType.BUY:
			return output + "BUY";
			
			case ModeKeyType.USES:
			return output + "USES";
			case ModeKeyType.WINS:
			return output + "WINS";
		}
		// Any value outside the three cases falls through to the single key "Error".
		return "Error";
	}

	/// <summary>
	/// Ключи описаний кристала
	/// </summary>
	public const string CRYSTAL_DESCRIPTION = "cristal_description";
	public const string GOLD_DESCRIPTION = "gold_description";


	/// <summary>
	/// Сколько звезд набрал игрок за последнюю игру
	/// </summary>
	public const string LAST_GAME_STARS = "last_game_stars";
	/// <summary>
	/// Сколько последний раз сыграл в игру и спас достаточно душ
	/// </summary>
	public const string LAST_GAME_SOUL_SAFE = "last_game_soul_safe";

	/// <summary>
	/// Узнать новый или старый игрок
	/// </summary>
	public const string IS_OLD_PLAYER = "is_old_player";

	/// <summary>
	/// Сколько логов уже открыто игроком
	/// </summary>
	public const string LOGS_COUNT = "LOGS_COUNT";


	//GAME SCENE  STORY
	public const string SHOWED_BASIS = "SHOWED_BASIS";
	public const string SHOWED_UPGRADE = "SHOWED_UPGRADE";
	public const string SHOWED_ELEMENT = "SHOWED_ELEMENT";
	public const string SHOWED_MODULE = "SHOWED_MODULE";
	//MAP SN 
	public const string FIRST_GAME = "FIRST_GAME";
	/// <summary>
	/// The stored key differs from the constant's name. Keep the value as is so existing saves
	/// still match.
	/// </summary>
	public const string HAS_BEEN_IN_PROTOTYPE_PANEL = "FirstTimeInMenu";

	public const string HAS_MODES = "HAS_MODES";
	//title description
	public const string ELEMENT_TITLE_KEY = "element/element_title_";
	/// <summary>
	/// These end in an underscore and are prefixes, not complete keys.
	/// </summary>
	public const string ELEMENT_DESCRIPTION_KEY = "element/element_description_";
	public const string MODULE_TITLE_KEY = "modules/module_title_";
	public const string MODULE_DESCRIPTION_KEY = "modules/module_description_";
	public const string MODULE_ADVANCED_DESCRIPTION_KEY = "modules/module_advanced_description_";
	public const string BASIS_TITLE_KEY = "basis/basis_title_";
	public const string BASIS_DESCRIPTION_KEY = "basis/basis_description_";
	public const string NONE = "None";

	public const string HAS_ELEMENT = "HAS_ELEMENT";
	public const string MODE_BUY_ORDER = "MODE_BUY_ORDER";

	public static string BasisUses (string basisName) {
		// For example, basis name "A" gives "BASIS_A_USES".
		return "BASIS_" + basisName + "_USES";
	}

	public static string BasisDamage (int basisNum) {
		// Keyed by number, not name. For example, 2 gives "BASIS_2_DAMAGE".
		return "BASIS_" + basisNum + "_DAMAGE";
	}
	public static string DropZoneDamage (int level, int zone) {
		// For example, level 1 and zone 4 give "LEVEL_1_ZONE_4_DAMAGE".
		return "LEVEL_" + level + "_ZONE_" + zone + "_DAMAGE";
	}
	public static string LevelWaveLoses (int level,int wave) {
		// For example, level 2 and wave 5 give "LEVEL_2_LOST_ON_WAVE_5".
		return "LEVEL_" + level + "_LOST_ON_WAVE_" + wave;
	}
	public static string Log (int logNum) {
		// For example, 7 gives "LOG_7".
		return "LOG_" + logNum;
	}
	#endregion
}
