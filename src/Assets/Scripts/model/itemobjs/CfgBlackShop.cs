/*
 * Holds one shop entry read from JSON and derives the values the UI shows: the item sprite, a
 * tooltip, a discount badge and whether the entry is on sale now. fromJson must run first, because
 * every other member reads the fields it fills. The tooltip and the discount badge are built on
 * first read and then cached, so later changes to name, desc or discount do not reach them. The
 * item sprite and the validity check are recomputed on each read, and validity compares startTime
 * and endTime with the server time from TimeUtils.
 */
using UnityEngine;
using LitJson;
namespace Assets.Scripts.model.itemobjs
{
    public class CfgBlackShop : CfgManager.CfgJsonData
    {
        public int id;
        public string name;
        public string desc;
        public string packs;
        public string boxContent;
        public int startTime;
        public int endTime;
        public int oriPrice;
        public int curPrice;
        public int discount;
        public string imageBundle;
        public string imageFile;

        /// <summary>
        /// Each key is read with an explicit cast, so its JSON value must have the matching type:
        /// int for the numeric fields and string for the text fields.
        /// </summary>
        public void fromJson(JsonData data)
        {
            this.id = (int)data["id"];
            this.name = (string)data["name"];
            this.imageBundle = (string)data["imageBundle"];
            this.imageFile = (string)data["imageFile"];
            this.desc = (string)data["desc"];
            this.packs = (string)data["packs"];
            this.boxContent = (string)data["boxContent"];
            this.startTime = (int)data["startTime"];
            this.endTime = (int)data["endTime"];
            this.oriPrice = (int)data["oriPrice"];
            this.curPrice = (int)data["curPrice"];
            this.discount = (int)data["discount"];
        }

        /// <summary>
        /// Entries are keyed by id.
        /// </summary>
        public int getIntKey()
        {
            return this.id;
        }

        public Sprite imageSprite
        {
            get
            {
                return AssetsManager.instance.getSprite(this.imageBundle, this.imageFile);
            }
        }

        private TipData _tipData = null;

        public TipData tipData
        {
            get
            {
                if (null == this._tipData)
                {
                    _tipData = new TipData();
                    _tipData.name = this.name;
                    _tipData.desc = this.desc;
                    // num is left empty, so a shop tooltip shows no count.
                    _tipData.num = string.Empty;
                }
                return _tipData;
            }

        }

        private Sprite _discountImage = null;


        public Sprite discountImage
        {
            get
            {
                if (null == this._discountImage)
                {
                    // The discount number is built into the file path: discount 8 loads
                    // "assets/images/shopdiscount/discount_8.png" from discount.bundle. Callers
                    // can test hasDiscount first, because a discount of 0 would build a
                    // discount_0.png path.
                    this._discountImage = AssetsManager.instance.getSprite("discount.bundle", "assets/images/shopdiscount/discount_" + this.discount + ".png");
                }
                return this._discountImage;
            }
        }

        public bool hasDiscount
        {
            get
            {
                return this.discount > 0;
            }
        }

        /// <summary>
        /// 当前商品是否有效
        /// </summary>
        public bool isShopValid
        {
            get
            {
                // A bound of 0 means that side is open, so with both bounds at 0 the entry is
                // always valid.
                if (this.startTime == 0 && this.endTime == 0)
                {
                    return true;
                }

                // With both bounds set, the valid range includes startTime but not endTime: start
                // 100 and end 200 is valid at 100 and at 199, but not at 200.
                if (this.startTime != 0 && this.endTime != 0)
                {
                    long nowServerTime = TimeUtils.instance.serverTime;
                    return nowServerTime >= this.startTime && nowServerTime < this.endTime;
                }

                // With only an end bound, the entry is valid until endTime, which is excluded.
                if (this.startTime == 0 && this.endTime != 0)
                {
                    long nowServerTime = TimeUtils.instance.serverTime;
                    return nowServerTime < this.endTime;
                }

                // The only case left is a start bound alone, so the entry is valid from startTime
                // on.
                long nowServerTime2 = TimeUtils.instance.serverTime;
                return nowServerTime2 >= this.startTime;
            }
        }

    }
}
