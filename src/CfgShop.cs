/*
 * Holds one shop entry read from JSON by fromJson and keyed by id through getIntKey. Reading
 * imageSprite parses the first entry of pack_str into itemType, itemId and itemNumOrGrade. It then
 * fills the sprite, grade sprite, description and type label from the config or rune lookup that
 * matches the item type. createRandomDiscount draws a discount from the weight/value pairs in
 * discount_cfg.
 */
using System;
using LitJson;
using UnityEngine;

public class CfgShop : CfgManager.CfgJsonData
{
    public int id;
    public string name;
    public int price_type;
    public int price;
    public string pack_str;
    public string desc;
    public int min_user_lv;
    public int max_user_lv;
    public int rate;
    public string discount_cfg;

    /// <summary>
    /// price_type 1 is gold and 2 is money; fromJson turns any value of zero or below into 1.
    /// </summary>
    public bool isGold
    {
        get { return 1 == price_type; }
    }

    public bool isMoney
    {
        get { return 2 == price_type; }
    }

    private Sprite _imageSprite;

    public Sprite gradeSprite;

    public int itemType;

    public int itemId;

    public int itemNumOrGrade;

    public string tmpDesc;

    public string tmpTypeName;

    public Sprite imageSprite
    {
        get
        {
            // The parse result is cached only once a non-null sprite is stored. For type 6, for an
            // unlisted type, or when a lookup returns a null sprite, the whole parse runs again on
            // every read.
            if (null == _imageSprite)
            {
                // Only the part before the first '|' is used. For example, "2,15,3|1,4,1" gives
                // "2,15,3", so itemType is 2, itemId is 15 and itemNumOrGrade is 3. Fewer than
                // three comma fields, or a non-numeric field, makes this throw.
                string[] itemStrAry = pack_str.Split('|')[0].Split(',');
                int _itemType = int.Parse(itemStrAry[0]);
                itemType = _itemType;
                int _itemId = int.Parse(itemStrAry[1]);
                itemId = _itemId;
                int _itemNumOrGrade = int.Parse(itemStrAry[2]);
                
                itemNumOrGrade = _itemNumOrGrade;
                
                if (_itemType == 1)
                {
                    _imageSprite = GameManager.instance.cfgManager.getGood(_itemId).imageSprite;
                    gradeSprite = null;
                    tmpDesc = GameManager.instance.cfgManager.getGood(_itemId).desc;
                    tmpTypeName = "道具";
                }
                else if (_itemType == 2)
                {
                    // For armor, a third field of 0 selects the empty image and no grade sprite.
                    // Any other value is used as a grade.
                    if (_itemNumOrGrade == 0)
                    {
                        gradeSprite = null;
                        _imageSprite = GameManager.instance.cfgManager.getArmor(_itemId).imageEmptySprite;
                        
                        tmpDesc = GameManager.instance.cfgManager.getArmor(_itemId).desc;        
                    }
                    else
                    {
                        _imageSprite = GameManager.instance.cfgManager.getArmor(_itemId).imageSprite;
                        // The grade is appended to the path, so grade 3 loads the file ending
                        // "_03.png".
                        gradeSprite = AssetsManager.instance.getSprite("armors.bundle", "assets/images/armors/zhuangbeibeijing_0" + _itemNumOrGrade + ".png");
                        tmpDesc = GameManager.instance.cfgManager.getArmor(_itemId).desc;
                    }
                    tmpTypeName = "装备";
                }
                else if (_itemType == 3)
                {
                    _imageSprite = GameManager.instance.cfgManager.getPet(_itemId).imageFragmentSprite;
                    gradeSprite = null;
                    tmpDesc = GameManager.instance.cfgManager.getPet(_itemId).desc;
                    tmpTypeName = "伙伴碎片";
                }
                else if (_itemType == 5)
                {
                    _imageSprite = GameManager.instance.runeModel.getCfgRune(_itemId).imageSprite;
                    gradeSprite = GameManager.instance.runeModel.getCfgRune(_itemId).imageGradeSprite;
                    tmpDesc = GameManager.instance.runeModel.getCfgRune(_itemId).desc;
                    tmpTypeName = "符文";
                }
                else if (_itemType == 6)
                {
                    
                }
            }


            return _imageSprite;
        }
    }

    /// <summary>
    /// itemType stays 0 until imageSprite has been read once, so before that this is false.
    /// </summary>
    public bool isArmor
    {
        get { return 2 == itemType; }
    }

    public Sprite priceTypeSprite
    {
        // price_type 1 reads index 0 and price_type 2 reads index 1. This depends on fromJson
        // keeping price_type at 1 or above.
        get { return Main.instance.priceTypeSprite[price_type - 1]; }
    }

    public void fromJson(JsonData data)
    {
        this.id = (int) data["id"];
        this.name = (string) data["name"];
        this.price_type = (int) data["price_type"];
        this.price = (int) data["price"];
        this.pack_str = (string) data["pack_str"];
        this.desc = (string) data["desc"];
        this.min_user_lv = (int) data["min_user_lv"];
        this.max_user_lv = (int) data["max_user_lv"];
        this.rate = (int) data["rate"];
        this.discount_cfg = (string) data["discount_cfg"];

        // Non-positive price types fall back to gold, which keeps the priceTypeSprite index from
        // going negative.
        if (this.price_type <= 0)
        {
            this.price_type = 1;
        }
    }

    public int getIntKey()
    {
        return this.id;
    }

    private string[] _discountAry;

    public string[] discountAry
    {
        get
        {
            // Split once and cached; a null or empty discount_cfg yields an empty array, so
            // createRandomDiscount returns 0.
            if (null == _discountAry)
            {
                if (null == discount_cfg || string.Empty == discount_cfg)
                {
                    _discountAry = new string[0];
                    return _discountAry;
                }

                _discountAry = discount_cfg.Split('|');
            }

            return _discountAry;
        }
    }

    
    /// <summary>
    /// discount_cfg alternates weight and value. Random.Range with int bounds excludes the upper
    /// bound, so ran falls in 1 to 100. With "30|8|70|9", ran 1 to 30 gives 8 and ran 31 to 100
    /// gives 9. If the weights sum below ran, or the array is empty, the result is 0. An unpaired
    /// trailing element is dropped by Length/2.
    /// </summary>
    public int createRandomDiscount()
    {
        int discountValue = 0;
        int discountNum = discountAry.Length/2;
        
        int ran = UnityEngine.Random.Range(1, 101) ;
        
        int curWeight = 0;

        for (int idx = 0; idx < discountNum; idx++)
        {
            curWeight +=  int.Parse(discountAry[idx*2]);
            if (ran <= curWeight)
            {
                discountValue = int.Parse(discountAry[idx*2 + 1]);
                break;
            }
        }

        return discountValue;
    }

}
