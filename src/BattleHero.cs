/// <summary>
/// Attribute ids of the battle hero, the same ids as CfgManager.CfgHeroAttri.
/// </summary>
public static class BattleHero
{
	/// <summary>
	/// Each key is the CfgHeroAttri id itself, not a new number, so an attribute looked up by a
	/// KEY_ATTRI name or by its config id reaches the same entry.
	/// </summary>
	public const int KEY_ATTRI_AP = CfgManager.CfgHeroAttri.ATTRI_ATK_NORMAL;
	public const int KEY_ATTRI_DP = CfgManager.CfgHeroAttri.ATTRI_DEF_NORMAL;
	public const int KEY_ATTRI_HP = CfgManager.CfgHeroAttri.ATTRI_HP;
	public const int KEY_ATTRI_SP = CfgManager.CfgHeroAttri.ATTRI_SPD;
	public const int KEY_ATTRI_CRIT_RATE = CfgManager.CfgHeroAttri.ATTRI_CRIT_RATE;
	/// <summary>
	/// The crit factor key is the id the config calls ATTRI_CRIT_DAMAGE.
	/// </summary>
	public const int KEY_ATTRI_CRIT_FACTOR = CfgManager.CfgHeroAttri.ATTRI_CRIT_DAMAGE;
	/// <summary>
	/// Online and offline gold and exp bonuses are four separate ids, so each needs its own key.
	/// </summary>
	public const int KEY_ATTRI_ONLINE_GOLD_ADDED = CfgManager.CfgHeroAttri.ATTRI_GOLD_ADDED;
	public const int KEY_ATTRI_ONLINE_EXP_ADDED = CfgManager.CfgHeroAttri.ATTRI_EXP_ADDED;
	public const int KEY_ATTRI_GOOD_RATE_ADDED = CfgManager.CfgHeroAttri.ATTRI_GOOD_ADDED;
	public const int KEY_ATTRI_SKILL_CD = CfgManager.CfgHeroAttri.ATTRI_SKILL_CD_ADDED;
	public const int KEY_ATTRI_OFFLINE_GOLD_ADDED = CfgManager.CfgHeroAttri.ATTRI_OFFLINE_GOLD_ADDED;
	public const int KEY_ATTRI_OFFLINE_EXP_ADDED = CfgManager.CfgHeroAttri.ATTRI_OFFLINE_EXP_ADDED;
	/// <summary>
	/// The names differ from the config here too: ATTRI_ARMOR_ATTRI_RESET_NUM_PERDAY and
	/// ATTRI_ARMOR_STONE.
	/// </summary>
	public const int KEY_ATTRI_ARMOR_RESET_NUM = CfgManager.CfgHeroAttri.ATTRI_ARMOR_ATTRI_RESET_NUM_PERDAY;
	public const int KEY_ATTRI_STONE_STRONG_ADD = CfgManager.CfgHeroAttri.ATTRI_ARMOR_STONE;
}
