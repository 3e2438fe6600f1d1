/*
 * Turns reward strings into typed reward objects and gives the UI one shared set of members to
 * show them. A list string is split on '|' into packs, and each pack is split on ','. The first
 * number of a pack picks a builder from a static table that the static constructor fills once, and
 * the builder reads the remaining fields into a subclass. The base class returns empty defaults: a
 * null tooltip and sprites, an empty name and a count of zero. Each subclass overrides these with
 * data looked up through GameManager; tooltips are cached per object, while names and sprites are
 * looked up on every read.
 */
using UnityEngine;
using LitJson;

using System.Collections.Generic;
//奖励配置基类
public class CfgReward
{
    /// <summary>
    /// Maps a reward type number to its builder. Types 1 to 6 are registered in the static
    /// constructor, and registerBuilder keeps the first builder registered for a type.
    /// </summary>
    private static Dictionary<int, IRewardBuilder> _rewardBuilderDic;

    static CfgReward()
    {
        _rewardBuilderDic = new Dictionary<int, IRewardBuilder>();
        registerBuilder(1, new CfgRewardGoodBuilder());
        registerBuilder(2, new CfgRewardArmorBuilder());
        registerBuilder(3, new CfgRewardPetFragmentBuilder());
        registerBuilder(4, new CfgRewardCurrencyBuilder());
        registerBuilder(5, new CfgRewardRuneBuilder());
        registerBuilder(6, new CfgRewardActivityGoodBuilder());
    }

    public virtual TipData tipData
    {
        get
        {
            return null;
        }
    }

    public virtual string rewardName
    {
        get
        {
            return string.Empty;
        }
    }

    public virtual int rewardNum
    {
        get
        {
            return 0;
        }
    }

    public virtual Sprite imageGradeSprite
    {
        get
        {
            return null;
        }
    }

    public virtual Sprite imageSprite
    {
        get
        {
            return null;
        }
    }

    //是否需要显示底框 装备需要显示底框
    public virtual bool needShowGradeBg
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// The pack "1,90100,1" picks type 1 (goods) with id 90100 and count 1. The type must already
    /// be registered for a builder to be found.
    /// </summary>
    public static CfgReward getReward(string pack)
    {
        string[] packAry = pack.Split(',');
        int type = int.Parse(packAry[0]);

        IRewardBuilder rewardBuilder = getRewardBuilder(type);
        return rewardBuilder.createReward(type, packAry);
    }

    public static List<CfgReward> getRewardList(string packs)
    {
        List<CfgReward> rewardList = new List<CfgReward>();
        // Split always returns at least one part, so it is the IsNullOrEmpty test that turns an
        // empty string into an empty list. "1,90100,1|2,20001,2|3,1,10" gives three rewards in
        // that order.
        string[] packAry = packs.Split('|');
        int length = packAry.Length;
        if (length == 0 || string.IsNullOrEmpty(packs))
        {
            return rewardList;
        }

        for (int i = 0; i < length; i++)
        {
            CfgReward cfgReward = getReward(packAry[i]);
            rewardList.Add(cfgReward);
        }

        return rewardList;
    }


    private static IRewardBuilder getRewardBuilder(int type)
    {
        if (!_rewardBuilderDic.ContainsKey(type))
        {
            return null;
        }

        return _rewardBuilderDic[type];
    }

    public static void registerBuilder(int type, IRewardBuilder builder)
    {
        if (_rewardBuilderDic.ContainsKey(type))
        {
            // A second registration for the same type logs this error and leaves the first builder
            // in place.
            Debug.LogError("reward builder type:" + type + " has been registerd");
            return;
        }

        _rewardBuilderDic.Add(type, builder);
    }

}

/// <summary>
/// 活动物品奖励工厂
/// </summary>
public class CfgRewardActivityGoodBuilder : IRewardBuilder
{
    /// <summary>
    /// ary is the pack split on ','. Index 0 holds the type, index 1 the id and index 2 the count;
    /// the type argument is not read.
    /// </summary>
    public CfgReward createReward(int type, string[] ary)
    {
        CfgActivityGood cfgReward = new CfgActivityGood();
        cfgReward.activityGoodId = int.Parse(ary[1]);
        cfgReward.num = int.Parse(ary[2]);
        return cfgReward;
    }
}

/// <summary>
/// 物品奖励工厂
/// </summary>
public class CfgRewardGoodBuilder : IRewardBuilder
{
    public CfgReward createReward(int type, string[] ary)
    {
        CfgRewardGood cfgReward = new CfgRewardGood();
        cfgReward.cfgGoodId = int.Parse(ary[1]);
        cfgReward.num = int.Parse(ary[2]);
        return cfgReward;
    }
}


/// <summary>
/// 符文奖励工厂
/// </summary>
public class CfgRewardRuneBuilder : IRewardBuilder
{
    public CfgReward createReward(int type, string[] ary)
    {
        CfgRewardRune cfgReward = new CfgRewardRune();
        cfgReward.cfgRuneId = int.Parse(ary[1]);
        cfgReward.num = int.Parse(ary[2]);
        return cfgReward;
    }
}

//装备奖励工厂
public class CfgRewardArmorBuilder : IRewardBuilder
{
    /// <summary>
    /// For armor, the third field is the grade, not a count.
    /// </summary>
    public CfgReward createReward(int type, string[] ary)
    {
        CfgRewardArmor cfgRewardArmor = new CfgRewardArmor();
        cfgRewardArmor.cfgArmorId = int.Parse(ary[1]);
        cfgRewardArmor.grade = int.Parse(ary[2]);
        return cfgRewardArmor;
    }
}

/// <summary>
/// 宠物奖励工厂
/// </summary>
public class CfgRewardPetFragmentBuilder : IRewardBuilder
{
    public CfgReward createReward(int type, string[] ary)
    {
        CfgRewardPetFragment cfgRewardPetFg = new CfgRewardPetFragment();
        cfgRewardPetFg.cfgPetId = int.Parse(ary[1]);
        cfgRewardPetFg.num = int.Parse(ary[2]);
        return cfgRewardPetFg;
    }
}

//货币奖励工厂
public class CfgRewardCurrencyBuilder : IRewardBuilder
{
    public CfgReward createReward(int type, string[] ary)
    {
        CfgRewardCurrency cfgRewardCurrency = new CfgRewardCurrency();
        cfgRewardCurrency.cfgCurrencyId = int.Parse(ary[1]);
        cfgRewardCurrency.num = int.Parse(ary[2]);
        return cfgRewardCurrency;
    }
}
/// <summary>
/// 活动物品
/// </summary>
public class CfgActivityGood : CfgReward
{
    public int activityGoodId;
    public int num;

    private TipData _tipData = null;
    public override TipData tipData
    {
        get
        {
            if (null == this._tipData)
            {
                this._tipData = new TipData();
                // No config lookup is made here, so the tooltip shows a fixed label and the raw
                // activity item id as its description.
                _tipData.name = "限时活动物品";
                _tipData.desc = "" + this.activityGoodId;
                _tipData.num = "数量:" + this.num;
            }

            return this._tipData;
        }
    }

    public override Sprite imageSprite
    {
        get
        {
            return null;
        }
    }

    public override int rewardNum
    {
        get
        {
            return this.num;
        }
    }

    public override string rewardName
    {
        get
        {
            return "限时活动物品";
        }
    }
}
/// <summary>
/// 符文
/// </summary>
public class CfgRewardRune : CfgReward
{
    public int cfgRuneId;
    public int num;
    private TipData _tipData = null;
    public override TipData tipData
    {
        get
        {
            if (null == this._tipData)
            {
                this._tipData = new TipData();
                _tipData.name = this.cfgRune.name;
                _tipData.desc = this.cfgRune.desc;
                _tipData.num = "数量:" + this.num;
            }

            return this._tipData;
        }
    }

    public override Sprite imageSprite
    {
        get
        {
            return this.cfgRune.imageSprite;
        }
    }

    public CfgRune cfgRune
    {
        get
        {
            // Looked up on every read. tipData, imageSprite and rewardName each go through this
            // getter.
            return GameManager.instance.runeModel.getCfgRune(this.cfgRuneId);
        }
    }

    public override int rewardNum
    {
        get
        {
            return this.num;
        }
    }

    public override string rewardName
    {
        get
        {
            return this.cfgRune.name;
        }
    }

}

//物品
public class CfgRewardGood : CfgReward
{
    public int cfgGoodId;
    public int num;
    private TipData _tipData = null;
    public override TipData tipData
    {
        get
        {
            if (null == this._tipData)
            {
                this._tipData = new TipData();
                _tipData.name = this.cfgGood.name;
                _tipData.desc = this.cfgGood.desc;
                _tipData.num = "数量:" + this.num;
            }
            
            return this._tipData;
        }
    }

    public override Sprite imageSprite
    {
        get
        {
            return this.cfgGood.imageSprite;
        }
    }

    public CfgManager.CfgGood cfgGood
    {
        get
        {
            // Looked up on every read through the config manager. tipData, imageSprite and
            // rewardName depend on it.
            return GameManager.instance.cfgManager.getGood(this.cfgGoodId);
        }
    }

    public override int rewardNum
    {
        get
        {
            return this.num;
        }
    }

    public override string rewardName
    {
        get
        {
            return this.cfgGood.name;
        }
    }

}

//装备
public class CfgRewardArmor : CfgReward
{
    public int cfgArmorId;
    public int grade;
    public CfgManager.CfgArmor cfgArmor
    {
        get
        {
            return GameManager.instance.cfgManager.getArmor(this.cfgArmorId);
        }
    }

    private TipData _tipData = null;
    public override TipData tipData
    {
        get
        {
            if (null == this._tipData)
            {
                this._tipData = new TipData();
                _tipData.name = this.cfgArmor.name;
                _tipData.desc = this.cfgArmor.desc;
                // Armor tooltips always show a count of 1, matching rewardNum.
                _tipData.num = "数量:" + 1;
            }

            return this._tipData;
        }
    }

    public override bool needShowGradeBg
    {
        get
        {
            return true;
        }
    }

    public override Sprite imageGradeSprite
    {
        get
        {
            return this.cfgArmor.getImageGradeSprite(this.grade);
        }
    }

    public override Sprite imageSprite
    {
        get
        {
            // Grade 0 shows the armor's empty image instead of its normal image.
            if (grade == 0)
            {
                return this.cfgArmor.imageEmptySprite;
            }
            return this.cfgArmor.imageSprite;
        }
    }

    public override int rewardNum
    {
        get
        {
            return 1;
        }
    }

    public override string rewardName
    {
        get
        {
            return this.cfgArmor.name;
        }
    }

}

//宠物碎片
public class CfgRewardPetFragment : CfgReward
{
    public int cfgPetId;
    public int num;

    private TipData _tipData = null;
    public override TipData tipData
    {
        get
        {
            if (null == this._tipData)
            {
                this._tipData = new TipData();
                _tipData.name = this.cfgPet.name;
                _tipData.desc = this.cfgPet.desc;
                _tipData.num = "数量:" + this.num;
            }

            return this._tipData;
        }
    }

    public override Sprite imageSprite
    {
        get
        {
            return this.cfgPet.imageFragmentSprite;
        }
    }

    public CfgManager.CfgPet cfgPet
    {
        get
        {
            // Looked up on every read. The sprite is the pet's fragment image, not its normal
            // image.
            return GameManager.instance.cfgManager.getPet(this.cfgPetId);
        }
    }

    public override int rewardNum
    {
        get
        {
            return this.num;
        }
    }

    public override string rewardName
    {
        get
        {
            return this.cfgPet.name;
        }
    }

}

public class CfgRewardCurrency : CfgReward
{
    public const int GOLD = 1;
    /// <summary>
    /// Currency ids are GOLD = 1 and MOENY = 2. Any other id gets the name "未知" and a null sprite.
    /// </summary>
    public const int MOENY = 2;
    public int cfgCurrencyId;
    public int num;

    private TipData _tipData = null;
    public override TipData tipData
    {
        get
        {
            if (null == this._tipData)
            {
                this._tipData = new TipData();
                _tipData.name = this.rewardName;
                _tipData.desc = string.Empty;
                _tipData.num = "数量:" + this.num;
            }
            return this._tipData;
        }
    }

    /// <summary>
    /// Adds num of the given currency to the user. Ids other than 1 and 2 do nothing, and the false
    /// flag is passed to the user model unchanged.
    /// </summary>
    public static void addCurrency(int typeId,int num) 
    {
        if (typeId == 1)
        {
            GameManager.instance.userModel.addGold(num, false);
        } else if (typeId == CfgRewardCurrency.MOENY)
        {
            GameManager.instance.userModel.addMoney(num, false);
        }
    }

    public static string getCurrencyName(int typeId) 
    {
        if (typeId == 1)
        {
            return "金币";
        }else if (typeId == CfgRewardCurrency.MOENY)
        {
            return "钻石";
        }
        return "未知";
    }

    public override Sprite imageSprite
    {
        get
        {
            // Index 0 of Main's price sprites is used for gold and index 1 for MOENY.
            if (this.cfgCurrencyId == CfgRewardCurrency.GOLD)
            {
                return Main.instance.priceTypeSprite[0];
            }
            else if (this.cfgCurrencyId == CfgRewardCurrency.MOENY)
            {
                return Main.instance.priceTypeSprite[1];
            }
            return null;
        }
    }
    public override int rewardNum
    {
        get
        {
            return this.num;
        }
    }

    public override string rewardName
    {
        get
        {
            return CfgRewardCurrency.getCurrencyName(this.cfgCurrencyId);
        }
    }
}
