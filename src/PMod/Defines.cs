/*
 * Event tags, scene and sound identifiers, timer format tags and two event payload structs used
 * across the mod.
 */
namespace PMod {
    public enum EARCH_OBJECT_EVENT { OVERWORLD_EARCH_OBJ_ENTER, OVERWORLD_EARCH_OBJ_EXIT }
    public enum ENV_EVENT { ENV_VALUE_CHANGE, DEBUG_ENV_VALUE_CHANGE }
    public enum MOD_OPTIONS_EVENT { MOD_OPTIONS_CHANGED }
    public enum PAUSE_MENU_EVENT { GAME_PAUSED }
    public enum PLANET_CHANGE_EVENT { OVERWORLD_PLANET_CHANGE }
    public enum PROP_EVENT { GAME_COLLECTED_PROP }
    /// <summary>
    /// Covers mission hover and confirm, category change, and the start, cancel and confirm steps
    /// of a PB import.
    /// </summary>
    public enum RUN_ID_EVENT { OVERWORLD_MISSION_HOVER, OVERWORLD_MISSION_CONFIRM, OVERWORLD_CATEGORY_CHANGE, OVERWORLD_PB_IMPORT_START, OVERWORLD_PB_IMPORT_CANCEL, OVERWORLD_PB_IMPORT_CONFIRM }
    public enum ANALOG_INPUT_EVENT { GAME_SET_STICK_STATE }
    public enum SCENE { SPLASH_SCREEN, FILE_SELECT, TITLE3, OVERWORLD, TUTORIAL_OPENING, ENDING_CUTSCENE, QUIT_GAME_DIALOG, GAME_OVER }
    public enum SIMULATION_INPUT_EVENT { GAME_SET_INPUT_STATE }
    public enum SOUND { GAME_BONK_A, GAME_BONK_B, GAME_BONK_C, GAME_BONK_D, GAME_BONK_E, GAME_BONK_RANDOM, GAME_BRAKE, SELECT_MISSION_HOVER, COMMON_ACK_NEUTRAL, COMMON_ACK_NEGATIVE }
    public enum STARTS_MOVER_EVENT { OVERWORLD_START }
    public enum STRING_EVENT { OVERWORLD_PB_IMPORT_VALUE_CHANGE }
    /// <summary>
    /// DEFAULT is 0, so an unset TIMER_FORMAT_TAG reads as DEFAULT.
    /// </summary>
    public enum TIMER_FORMAT_TAG { DEFAULT, SECONDS, TENTHS, HUNDREDTHS }
    public enum TRIGGER_INPUT_EVENT { GAME_SET_TRIGGER_STATE }

    /// <summary>
    /// Payload for a planet change, pairing the star kind with a fastest flag.
    /// </summary>
    public struct PlanetChangeEventData { public StartsMover.STAR_KIND starKind; public bool fastest; }
    /// <summary>
    /// Payload for a string change, carrying the text with a valid flag; a default instance has a
    /// null value and valid set to false.
    /// </summary>
    public struct StringEventData { public string value; public bool valid; }
}
