/*
 * A pet slot on the battle field that shows a pet's sprite and strikes targets for a share of its
 * master's damage. initComponent caches the child UI and initPet binds the slot position and
 * coordinator. setPet or setPetFromData shows the slot and stores the damage percent, or hides it
 * when there is no pet; attack then applies that percent.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattlePetLogic : MonoBehaviour
{

    private RawImage ImageColor;
    private Image ImageNpc;
    private Text TextName;

    /// <summary>
    /// 伤害百分比
    /// </summary>
    private int percent; 
    /// <summary>
    /// percent scaled by Constants.ONE_WAN_F; attack multiplies master damage by it.
    /// </summary>
    private float realPercent;
    private BattleLogic battleLogic;
    private int pos;
    private UserModel.SysPet pet;

    public void initComponent()
    {
        ImageColor = transform.Find("ImageColor").GetComponent<RawImage>();
        ImageNpc = transform.Find("ImageNpc").GetComponent<Image>();
        TextName = transform.Find("TextName").GetComponent<Text>();
    }

    public void initPet(int pos, BattleLogic battleLogic)
    {
        this.pos = pos;
        this.battleLogic = battleLogic;
    }

    public void setPet(UserModel.SysPet pet)
    {
        this.pet = pet;
        // A null pet hides the slot, and the rest is skipped.
        gameObject.SetActive(null != this.pet);
        if (null == this.pet)
        {
            return;
        }

        setPetInfo(this.pet.percent, this.pet.cfgPet.imageSprite);
    }

    public void setPetFromData(int petId, int petPercent)
    {
        gameObject.SetActive(petId > 0);
        if (petId <= 0)
        {
            return;
        }

        setPetInfo(petPercent, GameManager.instance.cfgManager.getPet(petId).imageSprite);
    }

    /// <summary>
    /// ImageNpc must already be cached by initComponent.
    /// </summary>
    private void setPetInfo(int petPercent, Sprite petSprite)
    {
        percent = petPercent;

        realPercent = percent * Constants.ONE_WAN_F;
        ImageNpc.sprite = petSprite;
    }

    public void attack(BattleItemLogic target, long masterDamage)
    {
        // Ceil rounds up, so a positive fractional result such as 0.2 becomes 1, while zero master
        // damage gives 0.
        long realDamage = (long)Mathf.Ceil(realPercent * masterDamage);

        // An invulnerable target shows the invulnerable display and loses nothing; a zero or
        // negative result still shows a number, but nothing is deducted.
        if (target.isInvulnerable)
        {
            target.playInvulnerableBlood(realDamage, pos);
            return;
        }
        if (realDamage <= 0)
        {
            target.playBlood(0, pos);
            return;
        }

        target.playBlood(realDamage, pos);
        target.deductDamage(realDamage);
    }
}
