/*
 * One shop offer: a shop config id plus a discount, either read from JSON or rolled from the
 * config by createData. Both paths then resolve the config entry and compute the final price. The
 * remaining properties forward to that config entry, so none of them work before fromJson or
 * createData.
 */
using UnityEngine;
using LitJson;

public class SysShop : IMetaData
{
    public int cfgShopId;
    public int discount;//折扣万分比
    /// <summary>
    /// Derived and never serialized; recomputed from the config and discount on each load.
    /// </summary>
    public int price;
    private CfgShop _cfgShop;
    private Sprite _discountImage;
    public void fromJson(JsonData data)
    {
        cfgShopId = (int)data["cfgShopId"];
        discount = (int)data["discount"];
        refreshCfg();
    }

    public void createData(CfgShop cfgShop)
    {
        cfgShopId = cfgShop.id;
        discount = cfgShop.createRandomDiscount();
        refreshCfg();
    }

    private void refreshCfg()
    {
        _cfgShop = GameManager.instance.cfgManager.getShop(cfgShopId);
        if (discount > 0)
        {
            // For example, a discount of 5000 on a config price of 200 gives about 100; the cast
            // drops any fraction.
            price = (int)(discount * 0.0001f * _cfgShop.price);
        }
        else
        {
            // A zero or negative discount means the full config price.
            price = _cfgShop.price;
        }
    }

    public int itemId
    {
        get
        {
            return _cfgShop.itemId;
        }
    }

    public int itemNumOrGrade
    {
        get
        {
            return _cfgShop.itemNumOrGrade;
        }
    }

    public string name
    {
        get
        {
            return _cfgShop.name;
        }
    }

    public string tmpDesc
    {
        get
        {
            return _cfgShop.tmpDesc;
        }
    }

    public string tmpTypeName
    {
        get
        {
            return _cfgShop.tmpTypeName;
        }
    }

    public bool isGold
    {
        get
        {
            return _cfgShop.isGold;
        }
    }


    public bool isMoney
    {
        get
        {
            return _cfgShop.isMoney;
        }
    }

    public Sprite gradeSprite
    {
        get
        {
            return _cfgShop.gradeSprite;
        }
    }

    public Sprite imageSprite
    {
        get
        {
            return _cfgShop.imageSprite;
        }
    }

    public bool isArmor
    {
        get
        {
            return _cfgShop.isArmor;
        }
    }



    public Sprite priceTypeSprite
    {
        get
        {
            return _cfgShop.priceTypeSprite;
        }
    }

    public string pack_str
    {
        get
        {
            return _cfgShop.pack_str;
        }
    }

    public UnityEngine.Sprite discountImage
    {
        get
        {
            if(null == _discountImage)
            {
                // Loaded on first access from a path containing the discount value, then cached.
                _discountImage = AssetsManager.instance.getSprite("discount.bundle","assets/images/shopdiscount/discount_"+discount+".png");
            }
            return _discountImage;
        }
    }

    public bool hasDiscount
    {
        get
        {
            return discount > 0;
        }
    }

    /// <summary>
    /// Writes the same two keys that fromJson reads, so a saved offer reloads with the same price.
    /// </summary>
    public JsonData toJsonData()
    {
        JsonData data = new JsonData();
        data["cfgShopId"] = cfgShopId;
        data["discount"] = discount;
        return data;
    }

    /// <summary>
    /// The config id serves as the key.
    /// </summary>
    public int getIntKey()
    {
        return cfgShopId;
    }
}
