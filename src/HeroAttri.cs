/*
 * Turns a hero attribute id and its integer value into display text for the UI. HeroAttri is the
 * base, with placeholder text and canRandomValue false. Each subclass overrides getAttriDesc and
 * getAttriName for one kind of attribute. The names and templates come from config objects
 * assigned to the subclass's public fields or, for the HP-threshold kinds, from GameManager's
 * config. Several kinds treat the value as ten-thousandths and show it as a percent via
 * value*0.0001*100 then getRound, so 250 becomes 2.5.
 */
using UnityEngine;
using System;

public class HeroAttri
{
    /// <summary>
    /// Base placeholder text. Every override shown here ignores the dymamicAttriId argument and
    /// works only from attriValue and its own fields.
    /// </summary>
    public virtual string getAttriDesc( int dymamicAttriId, int attriValue )
    {
        return "getAttriDesc";
    }

    public virtual string getAttriName(int dymamicAttriId)
    {
        return "getAttriName";
    }

    /// <summary>
    /// False in the base class. NormalCfgAttri takes the value from config, and each other subclass
    /// fixes it for its own kind.
    /// </summary>
    public virtual bool canRandomValue
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Rounds to two decimals with midpoints away from zero, e.g. 0.125 gives 0.13, then casts the
    /// double result back to float.
    /// </summary>
    protected float getRound(float value)
    {
        return (float)System.Math.Round( value , 2, System.MidpointRounding.AwayFromZero );
    }
}

public class NormalCfgAttri : HeroAttri
{
    /// <summary>
    /// Must be assigned before any member is used, because all three overrides dereference it.
    /// </summary>
    public CfgManager.CfgHeroAttri cfgHeroAttri;

    public override string getAttriDesc( int dymamicAttriId, int attriValue )
    {
        //小数取整
        if(cfgHeroAttri.factor == 1)
        {
            // A factor of exactly 1 shows the raw integer, so a value of 35 replaces every {0} in
            // desc with 35.
            return cfgHeroAttri.name + ":" + cfgHeroAttri.desc.Replace( "{0}", ""+ attriValue );
        }
        else
        {
            // Any other factor scales and rounds the value, e.g. 1234 with factor 0.01 gives
            // 12.34.
            return cfgHeroAttri.name + ":" + cfgHeroAttri.desc.Replace( "{0}", "" + getRound(attriValue * cfgHeroAttri.factor));
        }
    }

    public override string getAttriName(int dymamicAttriId)
    {
        return cfgHeroAttri.name;
    }

    public override bool canRandomValue
    {
        get
        {
            return cfgHeroAttri.canRandomValue;
        }
    }
}

public class DamageAddAfterCritAttri : HeroAttri
{
    //暴击之后伤害加成
    public const int DYMANIC_ATTRI_ID = 18;

    public override string getAttriDesc(int dymamicAttriId, int attriValue)
    {
        // Packs two numbers into one value. Integer division by 10000 keeps the upper digits as
        // ten-thousandths, and the remainder keeps the lower four digits as seconds. For example,
        // 5000012 gives 500, shown as 5%, and a duration of 12.
        float value = attriValue / 10000 * 0.0001f * 100;
        int time = attriValue % 10000;
        return "暴击之后伤害加成 " + getRound(value) + "% " + "持续" + time+"秒";
    }

    public override string getAttriName(int dymamicAttriId)
    {
        return "暴击之后伤害加成";
    }

    public override bool canRandomValue
    {
        get
        {
            return false;
        }
    }
}


public class DamageAddAfterHpLess : HeroAttri
{
    public const int DYMANIC_ATTRI_ID = 1000002;

    public override string getAttriDesc(int dymamicAttriId, int attriValue)
    {
        // The HP threshold is read from GameManager.instance.cfgManager on each call, so
        // GameManager must be set up first; a value of 1500 shows as 15%.
        return "生命低于" + GameManager.instance.cfgManager.hpLessPercentOfAddDamage + "% " 
            + "伤害加成" + getRound(attriValue * 0.0001f * 100) + "%";
    }

    public override string getAttriName(int dymamicAttriId)
    {
        return "生命低于" + GameManager.instance.cfgManager.hpLessPercentOfAddDamage + "% 伤害加成";
    }

    public override bool canRandomValue
    {
        get
        {
            return true;
        }
    }
}


public class CritRateAddAtferHpLess : HeroAttri
{
    public const int DYMANIC_ATTRI_ID = 1000001;

    public override string getAttriDesc(int dymamicAttriId, int attriValue)
    {
        // Same pattern as DamageAddAfterHpLess, but with the crit-rate threshold from config; 300
        // shows as 3%.
        return "生命低于" + GameManager.instance.cfgManager.hpLessPercentOfAddCritRate + "% " 
            + "暴击几率增加" + getRound(attriValue * 0.0001f * 100) + "%";
    }

    public override string getAttriName(int dymamicAttriId)
    {
        return "生命低于" + GameManager.instance.cfgManager.hpLessPercentOfAddCritRate + "% 暴击几率加成";
    }

    public override bool canRandomValue
    {
        get
        {
            return true;
        }
    }
}

public class SkillBuffOrDebuffAddedAttri : HeroAttri
{
    public CfgManager.CfgSkill cfgSkill;
    
    public CfgManager.CfgFunc cfgFunc;

    public CfgManager.CfgHeroAttri cfgHeroAttri;

    public int pos = 0;

    //是否加的百分比还是数值
    public bool isPercentAdded = false;

    public override string getAttriDesc(int dymamicAttriId, int attriValue)
    {
        //计算技能加成的万分比
        if(cfgFunc.isDataPercent())//是否为百分比
        {
            // When cfgFunc marks the data as a percent, the value is read as ten-thousandths (800
            // shows 8); otherwise the raw integer replaces {0}. Both cfgSkill and cfgFunc must be
            // set.
            return cfgSkill.showName + cfgFunc.getDataAddedDesc().Replace("{0}", "" + getRound(attriValue * 0.0001f*100));
        }
        else
        {
            return cfgSkill.showName + cfgFunc.getDataAddedDesc().Replace("{0}", "" + attriValue);
        }
        
    }

    public override string getAttriName(int dymamicAttriId)
    {
        return cfgSkill.showName + "技能加成" ;
    }

    public override bool canRandomValue
    {
        get
        {
            return true;
        }
    }
    
}

public class SkillDamageAddedAttri : HeroAttri
{
    public CfgManager.CfgSkill cfgSkill;
    
    public CfgManager.CfgFunc cfgFunc;


    public int pos = 0;

    /// <summary>
    /// Always reads the value as ten-thousandths, with no isDataPercent check, e.g. 1200 fills {0}
    /// with 12.
    /// </summary>
    public override string getAttriDesc(int dymamicAttriId, int attriValue)
    {
        //计算技能伤害加成的万分比
        return cfgSkill.showName + cfgFunc.getDataAddedDesc().Replace("{0}", "" + getRound(attriValue * 0.0001f*100));
    }

    public override string getAttriName(int dymamicAttriId)
    {
        return cfgSkill.showName + "技能伤害加成";
    }

    public override bool canRandomValue
    {
        get
        {
            return true;
        }
    }
    
}

public class SkillDurationAddedAttri : HeroAttri
{
    public CfgManager.CfgSkill cfgSkill;
    
    public CfgManager.CfgFunc cfgFunc;

    public CfgManager.CfgHeroAttri cfgHeroAttri;

    public int pos = 0;

    public override string getAttriDesc(int dymamicAttriId, int attriValue)
    {
        // The percent is concatenated without getRound, so the text is whatever float formatting
        // produces, e.g. 1500 shows 15.
        return cfgSkill.showName + cfgFunc.getDurationAddedDesc().Replace("{0}", "" + attriValue*0.0001f*100);
    }

    public override string getAttriName(int dymamicAttriId)
    {
        return cfgSkill.showName +"技能持续时间加成";
    }

    public override bool canRandomValue
    {
        get
        {
            return true;
        }
    }
    
}

public class SkillDamageAddedAfterReduceHp : HeroAttri
{
    public CfgManager.CfgSkill cfgSkill;
    
    public CfgManager.CfgFunc cfgFunc;

    public int pos = 0;

    public override string getAttriDesc(int dymamicAttriId, int attriValue)
    {
        // Packs the HP cost above 100000 and the damage bonus below it: 5002000 gives useHP 50 and
        // 2000 ten-thousandths, shown as 20%.
        int useHP = attriValue / 100000; //小数消耗血量 用100000
        float factor = (attriValue % 100000) * 0.0001f*100; //万分比伤害加成
        
        return "消耗" + useHP + "血量 " + cfgSkill.showName + "伤害加成"+getRound(factor)+"%";
    }

    public override string getAttriName(int dymamicAttriId)
    {
        return "耗血伤害加成";
    }

    public override bool canRandomValue
    {
        get
        {
            return false;
        }
    }
    
}

public class SkillCdAddedAttri : HeroAttri
{
    public CfgManager.CfgSkill cfgSkill;
    
    /// <summary>
    /// Shows the CD reduction as a percent of ten-thousandths, e.g. 1000 becomes 10%.
    /// </summary>
    public override string getAttriDesc(int dymamicAttriId, int attriValue)
    {
        //计算CD时间减少的万分比
        return cfgSkill.showName + "CD时间减少"+getRound(attriValue * 0.0001f*100)+"%";
    }

    public override string getAttriName(int dymamicAttriId)
    {
        return cfgSkill.showName +"CD加成";
    }

    public override bool canRandomValue
    {
        get
        {
            return true;
        }
    }
    
}
