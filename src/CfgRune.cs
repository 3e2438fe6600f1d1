/*
 * Holds a rune's config, either read from JSON or built at runtime as a mixed rune. A mixed rune
 * id packs three base rune ids as base-1000 digits above an offset of 1000000000.
 * createDynamicCfgRune decodes the first two ids, scales their attributes by the configured mix
 * factor, and fills the same fields a JSON rune has. The attribute dictionary and the description
 * array are parsed from those fields on first read and cached. Sprites load from runes.bundle by
 * image name and by grade.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 符文配置
/// </summary>
public class CfgRune : CfgManager.CfgJsonData
{
    /// <summary>
    /// 符文的类型的起始值 >=这个值的表示镶嵌好了的符文 计算小于这个值的
    /// </summary>
    public const int TYPE_MIX_RUNE_VALUE = 1000000000;

    /// <summary>
    /// 混合时的符文系数
    /// </summary>
    public const int TYPE_MIN_RUND_FACTOR_NUM = 1000;

    /// <summary>
    /// 伤害类型
    /// </summary>
    public const int TYPE_DAMAGE = 1;

    /// <summary>
    /// 防御型
    /// </summary>
    public const int TYPE_DEFEND = 2;

    public const int TYPE_FUNC = 3;

    public int id;
    /// <summary>
    /// 符文名
    /// </summary>
    public string _name;

    /// <summary>
    /// 符文图标名
    /// </summary>
    public string _image;

    /// <summary>
    /// 符文的属性
    /// </summary>
    public string _additionAttri;

    /// <summary>
    /// 符文的属性描述
    /// </summary>
    public string _additionAttriDesc;

    /// <summary>
    /// 符文的类型,伤害型或防御型
    /// </summary>
    public int _type;

    /// <summary>
    /// 符文的品阶等级
    /// </summary>
    public int _grade;

    /// <summary>
    /// 符文描述
    /// </summary>
    public string _desc;

    private Dictionary<int, int> _attriDic = null;

    private string[] _attriDescAry = null;

    /// <summary>
    /// 计算使用
    /// </summary>
    public int baseCfgRuneId1;

    /// <summary>
    /// 计算使用
    /// </summary>
    public int baseCfgRuneId2;

    /// <summary>
    /// 计算使用
    /// </summary>
    public int baseCfgRuneId3;

    /// <summary>
    /// 计算使用
    /// </summary>
    public bool isMixRune;



    public string name
    {
        get
        {
            if (!this.isMixRune)
            {
                return this._name;
            }
            return this._name;
        }
    }

    public string image
    {
        get
        {
            if (!this.isMixRune)
            {
                return this._image;
            }
            return this._image;
        }
    }

    public string additionAttri
    {
        get
        {
            if (!this.isMixRune)
            {
                return this._additionAttri;
            }
            return this._additionAttri;
        }
    }

    public string additionAttriDesc
    {
        get
        {
            if (!this.isMixRune)
            {
                return this._additionAttriDesc;
            }
            return this._additionAttriDesc;
        }
    }

    public int type
    {
        get
        {
            if (!this.isMixRune)
            {
                return this._type;
            }
            return this._type;
        }
    }

    public int grade
    {
        get
        {
            if (!this.isMixRune)
            {
                return this._grade;
            }
            return this._grade;
        }
    }

    public string desc
    {
        get
        {
            if (!this.isMixRune)
            {
                return this._desc;
            }
            return this._desc;
        }
    }



    public void fromJson(JsonData data)
    {
        this.id = (int)data["id"];
        this._name = (string)data["name"];
        this._image = (string)data["image"];
        this._additionAttri = (string)data["additionAttri"];
        this._additionAttriDesc = (string)data["additionAttriDesc"];
        this._type = (int)data["type"];
        this._grade = (int)data["grade"];
        this._desc = (string)data["desc"];
    }

    public void toJsonData()
    {
        JsonData data = new JsonData();

        data["id"] = this.id;
        data["name"] = this._name;
        data["image"] = this._image;
        data["additionAttri"] = this._additionAttri;
        data["additionAttriDesc"] = this._additionAttriDesc;
        data["type"] = this._type;
        data["grade"] = this._grade;
        data["desc"] = this._desc;
    }

    public Dictionary<int, int> attriDic
    {
        get
        {
            if (null == this._attriDic)
            {
                // Parsed with a factor of 1. For a mixed rune, this string was already written
                // from the scaled values.
                this._attriDic = DataExchange.str2Dic(this.additionAttri, null, 1f);
            }
            return this._attriDic;
        }
    }

    public string[] attriDescAry
    {
        get
        {
            if (null == this._attriDescAry)
            {
                // Descriptions are separated by '|'. attri1 and attri2 read the first two.
                this._attriDescAry = this.additionAttriDesc.Split('|');
            }
            return this._attriDescAry;
        }
    }

    public int getIntKey()
    {
        return this.id;
    }

    public Sprite imageSprite
    {
        get
        {
            // For example, image "r1" loads "assets/images/runes/r1.png" from runes.bundle.
            return AssetsManager.instance.getSprite("runes.bundle", "assets/images/runes/" + this.image + ".png");
        }
    }

    public Sprite imageGradeSprite
    {
        get
        {
            return AssetsManager.instance.getSprite("runes.bundle", "assets/images/runes/rune_bg_grade_" + this.grade + ".png");
        }
    }


    /// <summary>
    /// 创建动态的符文
    /// </summary>
    public static CfgRune createDynamicCfgRune(int id)
    {
        CfgRune cfgRune = new CfgRune();
        cfgRune.id = id;
        // Decodes the id one base-1000 digit at a time. 1003002001 gives baseCfgRuneId1 1,
        // baseCfgRuneId2 2 and baseCfgRuneId3 3; the 1000000000 offset drops out of the third
        // through the final % 1000.
        cfgRune.baseCfgRuneId1 = id % CfgRune.TYPE_MIN_RUND_FACTOR_NUM;
        cfgRune.baseCfgRuneId2 = (id / CfgRune.TYPE_MIN_RUND_FACTOR_NUM) % CfgRune.TYPE_MIN_RUND_FACTOR_NUM;
        cfgRune.baseCfgRuneId3 = (id / (CfgRune.TYPE_MIN_RUND_FACTOR_NUM * CfgRune.TYPE_MIN_RUND_FACTOR_NUM)) % CfgRune.TYPE_MIN_RUND_FACTOR_NUM;
        cfgRune.isMixRune = true;
        

        CfgRune baseCfgRune1 = GameManager.instance.runeModel.getCfgRune(cfgRune.baseCfgRuneId1);
        CfgRune baseCfgRune2 = GameManager.instance.runeModel.getCfgRune(cfgRune.baseCfgRuneId2);
        Dictionary<int, int> mixAttriDic = new Dictionary<int, int>();
        // mixRuneFactor is read in ten-thousandths, so 5000 gives 0.5. Both base runes' attribute
        // strings are passed into mixAttriDic with this factor.
        float mixFactor = GameManager.instance.cfgManager.mixRuneFactor * 1.0f / 10000;
        DataExchange.str2Dic(baseCfgRune1._additionAttri, mixAttriDic, mixFactor);
        DataExchange.str2Dic(baseCfgRune2._additionAttri, mixAttriDic, mixFactor);



        // Name, image, type and grade come from the first base rune. The description names both
        // base runes.
        cfgRune._name = "混合" + baseCfgRune1.name;
        cfgRune._image = baseCfgRune1.image;
        cfgRune._additionAttri = DataExchange.dic2AttriStr(mixAttriDic);
        cfgRune._additionAttriDesc = DataExchange.dic2AttriDesc(mixAttriDic);
        cfgRune._type = baseCfgRune1._type;
        cfgRune._grade = baseCfgRune1._grade;
        cfgRune._desc = baseCfgRune1.name + "与" + baseCfgRune2.name + "的混合符文";

        return cfgRune;
    }

    public static int createDynamicRuneId(int id1, int id2, int id3)
    {
        // Reverses the decoding in createDynamicCfgRune: ids 1, 2 and 3 give 1 + 2000 + 3000000 +
        // 1000000000 = 1003002001. Each id must be below 1000 to keep the digits apart.
        return id1 + id2 * TYPE_MIN_RUND_FACTOR_NUM + id3 * TYPE_MIN_RUND_FACTOR_NUM * TYPE_MIN_RUND_FACTOR_NUM + TYPE_MIX_RUNE_VALUE;
    }

    public static bool isMixedRuneId(int id)
    {
        // True only when integer division by 1000000000 gives exactly 1, that is, for ids from
        // 1000000000 to 1999999999.
        return 1 == id / TYPE_MIX_RUNE_VALUE;
    }

    public bool isLockByLevel(int pos) 
    {
        return GameManager.instance.runeModel.isLockByLevel(pos);
    }

    public bool isLockByMoney(int pos) 
    {
        return GameManager.instance.runeModel.isLockByMoney(pos);
    }

    public string attri1
    {
        get
        {
            // Split always returns at least one part, so index 0 exists whenever additionAttriDesc
            // is not null.
            return this.attriDescAry[0];
        }
    }

    public string attri2
    {
        get
        {
            // Returns an empty string when there is only one description.
            if (this.attriDescAry.Length > 1)
            {
                return this.attriDescAry[1];
            }

            return string.Empty;
        }
    }

}
