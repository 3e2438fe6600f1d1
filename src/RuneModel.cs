/*
 * Keeps the player's rune stock, the runes worn in per-type slots, the slots bought with diamonds,
 * and the temporary picks for fusion and mixing. Stock lives in _sysRuneDic, keyed by config id.
 * Worn runes and bought slots are keyed by type * 10000 + pos. These three dictionaries are saved
 * locally and to the server, and each load rebuilds the worn-attribute totals. Wearing a rune
 * takes it out of the stock count. Fusion and mix slots only reserve runes through tmpUseNum until
 * a confirmation dialog calls back; the callback clears the slots, removes the ingredients and
 * adds the product. After each change to worn runes, putOnRuneAttriDic and the hero's attributes
 * are rebuilt, and the UI is told through EventsMgr events.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
public class RuneModel : BaseModel {
    /// <summary>
    /// Storage keys shared by the local save and the server upload, so both places use the same
    /// names for the same three dictionaries.
    /// </summary>
    private const string KEY_RUNE_DATA = "RuneModel_RuneData";
    private const string KEY_PUTON_RUNE_DATA = "RuneModel_PutonRuneData";
    private const string KEY_MONEY_UNLOCK_DATA = "RuneModel_MoneyUnlockData";

    /// <summary>
    /// Rune types run from 1 to RUNE_MAX_TYPE. autoPuton loops over exactly this range, and every
    /// type has its own RUNE_MAX_POS slots.
    /// </summary>
    public const int RUNE_MAX_TYPE = 3;
    public const int RUNE_MAX_POS = 10;//符文能镶嵌的最大孔位置数量
    public const int MAX_FUSION_POS = 5;//符文能熔炼的最大孔位置数量
    public const int MAX_RUNE_GRADE = 5;//符文最大品质
    public const int MAX_MIX_POS = 2;//符文融合的孔位置数量
    private const int MINI_MONEY_UNLOCK_POS = 6;//钻石解锁的最小位置

    /// <summary>
    /// Stock by config id. Entries are created on first add and stay at zero count, so readers
    /// filter by useableCount instead of relying on presence.
    /// </summary>
    private Dictionary<int, SysRune> _sysRuneDic = new Dictionary<int, SysRune>();
    /// <summary>
    /// Maps a slot key from getRunPosKey to the config id worn there. A rune placed here has
    /// already been subtracted from its stock count.
    /// </summary>
    private Dictionary<int, int> _putonRuneDic = new Dictionary<int, int>();
    /// <summary>
    /// Maps the slot key of each diamond-unlocked slot to its position; only key presence is
    /// checked when deciding whether a slot is open.
    /// </summary>
    private Dictionary<int, int> _moneyUnlockRunePosDic = new Dictionary<int, int>();
    /// <summary>
    /// Fusion picks (slot 1..MAX_FUSION_POS to config id) and mix picks (slot 1..MAX_MIX_POS).
    /// Neither is saved; they only raise tmpUseNum on the chosen stock entries.
    /// </summary>
    private Dictionary<int, int> _fusionPosRuneIdDic = new Dictionary<int, int>();
    private Dictionary<int, int> _mixPosRuneIdDic = new Dictionary<int, int>();
    public RuneModel() {

    }
    #region getter setter

    /// <summary>
    /// Sum of the attributes of all worn runes, rebuilt from scratch by resetPutonRuneAdded rather
    /// than updated step by step.
    /// </summary>
    private Dictionary<int, int> _putOnRuneAttriDic = new Dictionary<int, int>();
    public Dictionary<int, int> putOnRuneAttriDic {
        get {
            return _putOnRuneAttriDic;
        }
    }

    #endregion getter setter
    #region 保存和加载
    /// <summary>
    /// Serialise the three saved dictionaries; saveData and addUploadData both use these, so local
    /// and server copies share one format.
    /// </summary>
    public string getRuneJsonString() {
        return MyJsonUtils.getJsonStringByDictionary(_sysRuneDic);
    }
    public string getPutonRuneJsonString() {
        return MyJsonUtils.getIntKeyIntValueJsonString(_putonRuneDic);
    }
    public string getMoneyUnlockRunePosJsonString() {
        return MyJsonUtils.getIntKeyIntValueJsonString(_moneyUnlockRunePosDic);
    }
    public void saveData() {
        saveToLocalJsonData(KEY_RUNE_DATA, getRuneJsonString());
        saveToLocalJsonData(KEY_PUTON_RUNE_DATA, getPutonRuneJsonString());
        saveToLocalJsonData(KEY_MONEY_UNLOCK_DATA, getMoneyUnlockRunePosJsonString());

    }
    /// <summary>
    /// Local load fills the dictionaries in place and then rebuilds the attribute totals, because
    /// those totals are not saved.
    /// </summary>
    public void loadFromJson() {
        loadIntKeyDictionaryFromLocalJsonArray<SysRune>(KEY_RUNE_DATA, _sysRuneDic);
        loadIntKeyIntValueFromLocalJsonData(KEY_PUTON_RUNE_DATA, _putonRuneDic);
        loadIntKeyIntValueFromLocalJsonData(KEY_MONEY_UNLOCK_DATA, _moneyUnlockRunePosDic);

        // Without this call putOnRuneAttriDic would stay empty, or keep values from before the
        // load, until the next wear or remove.
        this.resetModel();
    }
    public override void addUploadData(JsonData jsonData) {
        saveToServerJsonData(jsonData, KEY_RUNE_DATA, getRuneJsonString());
        saveToServerJsonData(jsonData, KEY_PUTON_RUNE_DATA, getPutonRuneJsonString());
        saveToServerJsonData(jsonData, KEY_MONEY_UNLOCK_DATA, getMoneyUnlockRunePosJsonString());
    }
    /// <summary>
    /// Server restore mirrors loadFromJson and likewise has to rebuild the worn-attribute totals
    /// afterwards.
    /// </summary>
    public override void setServerData(JsonData jsonData) {
        loadIntKeyDictionaryFromServerJsonArray<SysRune>(jsonData, KEY_RUNE_DATA, _sysRuneDic);
        loadIntKeyIntValueFromServerJsonData(jsonData, KEY_PUTON_RUNE_DATA, _putonRuneDic);
        loadIntKeyIntValueFromServerJsonData(jsonData, KEY_MONEY_UNLOCK_DATA, _moneyUnlockRunePosDic);
        this.resetModel();
    }

    #endregion 保存和加载
    #region 工具
    /// <summary>
    /// Lazy groupings of the rune configs, built on first request from cfgRuneDic and never
    /// rebuilt, so configs added to _cfgRuneDic later by getCfgRune do not appear in them.
    /// </summary>
    private Dictionary<int, List<CfgRune>> _cfgRuneGradeDic = null;
    private Dictionary<int, List<CfgRune>> _cfgRuneTypeDic = null;
    private Dictionary<int, CfgRune> _cfgRuneDic = null;
    #endregion

    public void clearRuneData() {

    }
    private void resetModel() {
        this.resetPutonRuneAdded();
    }

    /// <summary>
    /// Replaces stock and worn runes with config ids 1 to 15, each with a count equal to its id (id
    /// 7 gets 7). Bought slots are left untouched.
    /// </summary>
    private void testData() {
        _sysRuneDic.Clear();
        _putonRuneDic.Clear();
        SysRune rune = null;
        for (int i = 1; i <= 15; i++) {
            rune = new SysRune();
            rune.cfgRuneId = i;
            rune.count = i;
            _sysRuneDic.Add(rune.cfgRuneId, rune);
        }
    }

    //自动镶嵌
    public void autoPuton() {
        // Groups the stock by rune type so each type's slots are filled only from runes of that
        // type.
        Dictionary<int, List<SysRune>> typeRuneDic = DataExchange.dic2listDic<SysRune>(_sysRuneDic,
                                                        null,
                                                        this.dataKeyCreateSysRuneType);
        //开始逻辑
        for (int r = 1; r <= RuneModel.RUNE_MAX_TYPE; r++) {
            List<SysRune> runeList = null;
            if (typeRuneDic.ContainsKey(r)) {
                runeList = typeRuneDic[r];
                // Best grade first, so the strongest runes take the lowest free slots.
                runeList.Sort(this.SortSysRuneByGrade);
            }
            int curRuneIndex = 0;
            int runeLen = 0;
            if (runeList != null) {
                runeLen = runeList.Count;
            }
            // Walks slots 1..10 in order. When no usable rune is left for the type, the loop stops
            // at once; a type with no runes stops on the first slot.
            for (int pos = 1; pos <= RUNE_MAX_POS; pos++) {
                if (curRuneIndex >= runeLen) {
                    break;
                }
                // Occupied slots are kept as they are; auto-wear only fills gaps and never
                // replaces a rune.
                if (isRunePosHasRune(r, pos)) {
                    continue;
                }
                if (!this.isRunePosUnlockByType(r, pos)) {
                    continue;
                }
                // Skips runes with no usable count. curRuneIndex is not advanced after placing, so
                // the same rune can fill the next slot too if it still has spare copies.
                while (curRuneIndex < runeLen) {
                    SysRune srune = runeList[curRuneIndex];
                    if (srune.useableCount <= 0) {
                        curRuneIndex++;
                        continue;
                    }
                    this.putonRuneToPos(srune, pos);
                    break;
                }
            }
        }
        // Bulk placement uses putonRuneToPos, which sends no events, so the totals, hero
        // attributes and notifications are refreshed once here after all types are done.
        this.resetPutonRuneAdded();
        GameManager.instance.userModel.role.resetHeroAttri();
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_NUM_CHANGE, null);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_PUTON_CHANGE, 0);
    }
    /// <summary>
    /// Low-level placement: the caller must make sure the slot is free, because Dictionary.Add
    /// throws on an existing key. Wearing removes one copy from stock.
    /// </summary>
    private void putonRuneToPos(SysRune rune, int pos) {
        int key = getRunPosKey(rune.type, pos);
        _putonRuneDic.Add(key, rune.cfgRuneId);
        rune.count--;
    }
    //根据品质排序，品质高的在前面
    private int SortSysRuneByGrade(SysRune AF1, SysRune AF2) {
        // Descending grade, ties broken by ascending config id. For example, grade 5 id 9 comes
        // before grade 3 id 2, and grade 3 id 2 comes before grade 3 id 8.
        if (AF1.grade == AF2.grade) {
            return AF1.cfgRuneId.CompareTo(AF2.cfgRuneId);
        }
        return AF2.grade.CompareTo(AF1.grade);
    }

    //符文熔炼
    private void onSureFusionRune(object data) {
        // Confirmation callback from fusionRune. It takes the configs in the slots before clearing
        // them, because clearFusionPos empties the dictionary.
        List<CfgRune> fusionCfgRuneList = new List<CfgRune>();
        CfgRune fusionCfgRune = null;
        foreach (KeyValuePair<int, int> el in _fusionPosRuneIdDic) {
            fusionCfgRune = this.getCfgRune(el.Value);
            fusionCfgRuneList.Add(fusionCfgRune);
        }
        // Slots are cleared without events; the events fire at the end, after the stock has
        // changed.
        this.clearFusionPos(false);
        //删除
        int fusionListLen = 0;
        if (fusionCfgRuneList != null) {
            fusionListLen = fusionCfgRuneList.Count;
        }
        if (fusionListLen == 0) {
            return;
        }

        for (int i = 0; i < fusionListLen; i++) {
            fusionCfgRune = fusionCfgRuneList[i];
            // Removes one copy of each ingredient. A rune placed in two slots is listed twice and
            // loses two copies.
            this.addRune(fusionCfgRune.id, -1, false);
        }
        // The slots are kept to one grade by setFusionPos and autoFillupFusionPos, so the first
        // entry's grade stands for all five.
        int propGrade = fusionCfgRuneList[0].grade;
        //概率
        int rand = Random.Range(1, 101);
        if (rand > 40) {
            propGrade++;
        }
        // Caps the result at MAX_RUNE_GRADE, so fusing grade-5 runes always gives grade 5.
        propGrade = Mathf.Min(propGrade, maxRuneGrade);
        // The product is drawn only from non-mixed configs of the result grade, with equal odds
        // for each.
        List<CfgRune> propGradeCfgRuneList = this.getCfgRuneListByGrade(propGrade);
        int randomSub = Random.Range(0, propGradeCfgRuneList.Count);
        int propCfgRuneId = propGradeCfgRuneList[randomSub].id;
        //添加新的符文
        GameManager.instance.userModel.reduceGold(this.fusionRuneGold);
        this.addRune(propCfgRuneId, 1);
        GameManager.instance.viewManager.showGoodUseTip("金币 -" + this.fusionRuneGold);
        GameManager.instance.viewManager.showTips("恭喜熔炼获得 " + this.getCfgRune(propCfgRuneId).name);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_TMP_USE_NUM_CHANGE, null);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_FUSION_RUNE_CHANGE, null);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_FUSION_COMPLETE, propCfgRuneId);
    }
    /// <summary>
    /// Gold cost of one fusion, used both for the check in fusionRune and for the charge on
    /// confirmation.
    /// </summary>
    public int fusionRuneGold = 10000;
    //熔炼符文
    public void fusionRune() {
        //使用的符文数量不足5个
        if (_fusionPosRuneIdDic.Count != MAX_FUSION_POS) {
            // Fusion needs every one of the MAX_FUSION_POS slots filled.
            GameManager.instance.viewManager.showWarning("符文不足，无法熔炼");
            return;
        }
        //金币不足
        if (GameManager.instance.userModel.gold < fusionRuneGold) {
            GameManager.instance.viewManager.showWarning("金币不足" + fusionRuneGold);
            return;
        }
        // No rune or gold changes here; all work happens in onSureFusionRune if the player
        // confirms.
        GameManager.instance.viewManager.showAlert("确定熔炼?", this.onSureFusionRune, null, null);
    }
    //fusion
    public CfgRune getFusionRune(int pos) {
        // Returns the config of the rune picked for a fusion slot, or null when the slot is empty.
        if (_fusionPosRuneIdDic.ContainsKey(pos)) {
            return this.getCfgRune(_fusionPosRuneIdDic[pos]);
        }
        return null;
    }
    //自动补齐熔炼
    public void autoFillupFusionPos() {
        // Groups stock by grade. The target grade is chosen first, and the empty slots are then
        // filled from that grade only.
        Dictionary<int, List<SysRune>> typeRuneDic = DataExchange.dic2listDic<SysRune>(_sysRuneDic,
                                                        null,
                                                        this.dataKeyCreateSysRuneGrade);
        // With no slots set, any grade may be chosen; otherwise the grade must match the runes
        // already placed.
        int setedFusionPosNum = _fusionPosRuneIdDic.Count;
        int grade = 0;
        if (setedFusionPosNum == 0) {//没有设置过符文
            bool canFind = false;
            //从低到高找能凑齐的品质
            for (int r = 1; r <= maxRuneGrade; r++) {
                // Grades are tried from lowest to highest, so the cheapest grade able to fill all
                // five slots wins. Example: at grade 2, rune A with 3 usable and rune B with 4
                // usable add up to 3, then 7, which reaches 5, so grade 2 is picked.
                List<SysRune> sysRuneList = new List<SysRune>();
                if (typeRuneDic.ContainsKey(r)) {
                    sysRuneList = typeRuneDic[r];
                }
                int sameGradeCount = 0;//相同品质的符文数量
                for (int i = 0, il = sysRuneList.Count; i < il; i++) {
                    sameGradeCount += sysRuneList[i].useableCount;
                    if (sameGradeCount >= MAX_FUSION_POS) {
                        grade = sysRuneList[i].grade;
                        canFind = true;
                        break;
                    }
                }
                if (canFind) {
                    break;
                }
            }
            if (!canFind) {
                GameManager.instance.viewManager.showWarning("无法凑齐符合条件的符文");
                return;
            }
        } else {
            if (setedFusionPosNum == MAX_FUSION_POS) {
                GameManager.instance.viewManager.showWarning("符文已满，不需要继续补齐");
                return;
            }
            //找出比品质比固定品质多的,找到第一个即可
            bool canFind = false;
            // Checks the grade of each set slot in turn and takes the first whose stock covers the
            // free slots.
            for (int pos = 1; pos <=RuneModel.MAX_FUSION_POS; pos++) {
                if (!_fusionPosRuneIdDic.ContainsKey(pos)) {
                    continue;
                }
                int curGrade = getSysRuneOfFusionPos(pos).grade;
                List<SysRune> sysRuneList = new List<SysRune>();
                if (typeRuneDic.ContainsKey(curGrade)) {
                    sysRuneList = typeRuneDic[curGrade];
                }
                int sameGradeCount = 0;//相同品质的符文数量
                for (int i = 0, il = sysRuneList.Count; i < il; i++) {
                    sameGradeCount += sysRuneList[i].useableCount;
                    // Only the free slots need stock, and runes already in a slot do not count: with two
                    // slots set, three more free runes are enough.
                    if (sameGradeCount >= MAX_FUSION_POS - setedFusionPosNum) {
                        grade = sysRuneList[i].grade;
                        canFind = true;
                        break;
                    }
                }
                if (canFind) {
                    break;
                }
            }
            if (!canFind) {
                GameManager.instance.viewManager.showWarning("无法凑齐符合条件的符文");
                return;
            }
        }
        //开始补齐
        List<SysRune> gradeSysRuneList = new List<SysRune>();
        // The fill step takes runes in the grade group's order and adds to tmpUseNum instead of
        // changing count, so the runes stay in stock until fusion is confirmed.
        if (typeRuneDic.ContainsKey(grade)) {
            gradeSysRuneList = typeRuneDic[grade];
        }
        int curSysRuneIndex = 0;//当前符文列表的索引
        int gradeSysRuneLen = gradeSysRuneList.Count;
        for (int pos = 1; pos <= RuneModel.MAX_FUSION_POS; pos++) {
            if (_fusionPosRuneIdDic.ContainsKey(pos)) {
                continue;
            }
            SysRune sysRune = null;
            // Starts from the last index that still had usable copies. Exhausted runes move
            // curSysRuneIndex forward so later slots skip them.
            for (int j = curSysRuneIndex; j < gradeSysRuneLen; j++) {
                sysRune = gradeSysRuneList[j];
                if (sysRune.useableCount > 0) {
                    sysRune.tmpUseNum++;
                    _fusionPosRuneIdDic.Add(pos, sysRune.cfgRuneId);
                    break;
                } else {
                    curSysRuneIndex++;
                }
            }
        }
        // Both events fire even if fewer slots were filled than planned.
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_TMP_USE_NUM_CHANGE, null);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_FUSION_RUNE_CHANGE, null);
    }

    private SysRune getSysRuneOfFusionPos(int pos) {
        if (_fusionPosRuneIdDic.ContainsKey(pos)) {
            return this.getSysRune(_fusionPosRuneIdDic[pos]);
        }
        return null;
    }
    //自动设置文件
    public void autoSetFusionPos(SysRune sysRune) {
        // Finds the lowest empty fusion slot; 0 means all MAX_FUSION_POS slots are taken.
        int setPos = 0;
        for (int pos = 1; pos <= MAX_FUSION_POS; pos++) {
            if (_fusionPosRuneIdDic.ContainsKey(pos)) {
                continue;
            }
            setPos = pos;
            break;
        }
        if (setPos == 0) {
            GameManager.instance.viewManager.showWarning("符文已满，不需要继续补齐");
            return;
        }
        this.setFusionPos(sysRune, setPos);
    }
    
    /// <summary>
    /// Places a rune in a fusion slot. It checks usable count, a single shared grade and no
    /// same-rune swap, then moves the reservation from the old rune to the new one.
    /// </summary>
    public void setFusionPos(SysRune sysRune, int pos) {
        if (sysRune.useableCount <= 0) {
            GameManager.instance.viewManager.showWarning("符文数量不足");
            return;
        }
        int curSetedGrade = 0;
        // Reads the grade of whichever set rune comes first, including the one at pos. Unlike
        // setMixnPos, the target slot is not skipped.
        foreach (KeyValuePair<int,int> el in _fusionPosRuneIdDic) {
            curSetedGrade = this.getSysRune(el.Value).grade;
            break;
        }
        if (curSetedGrade > 0 && sysRune.grade != curSetedGrade) {
            GameManager.instance.viewManager.showWarning("熔炼需要相同品质的符文");
            return;
        }

        if (_fusionPosRuneIdDic.ContainsKey(pos)) {
            int runeId = _fusionPosRuneIdDic[pos];
            if (runeId == sysRune.cfgRuneId) {
                GameManager.instance.viewManager.showWarning("同一种符文，不需要替换");
                return;
            }
            // Replacing gives back one reservation from the old rune before the new one is
            // reserved, so tmpUseNum keeps matching the number of slots each rune fills.
            SysRune schFusionSysRune = this.getSysRune(runeId);
            schFusionSysRune.tmpUseNum--;
            _fusionPosRuneIdDic.Remove(pos);

        }
        sysRune.tmpUseNum++;
        _fusionPosRuneIdDic.Add(pos, sysRune.cfgRuneId);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_TMP_USE_NUM_CHANGE, null);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_FUSION_RUNE_CHANGE, null);
    }

    /// <summary>
    /// Sets tmpUseNum to 0 instead of subtracting once per slot, so a rune that fills several slots
    /// is fully released in one pass. Callers that fire their own events later pass false.
    /// </summary>
    public void clearFusionPos(bool triggeEvent = true) {
        foreach (KeyValuePair<int, int> el in _fusionPosRuneIdDic) {
            SysRune schFusionSysRune = this.getSysRune(el.Value);
            if (schFusionSysRune != null) {
                schFusionSysRune.tmpUseNum = 0;
            }
        }
        _fusionPosRuneIdDic.Clear();
        if (triggeEvent) {
            EventsMgr.instance.TriggerEvent(GameEvents.RUNE_TMP_USE_NUM_CHANGE, null);
            EventsMgr.instance.TriggerEvent(GameEvents.RUNE_FUSION_RUNE_CHANGE, null);
        }
    }
    /// <summary>
    /// Frees a single slot and gives back exactly one reservation, leaving the other slots of the
    /// same rune counted.
    /// </summary>
    public void clearFusionPosByPosition(int pos) {
        if (!_fusionPosRuneIdDic.ContainsKey(pos)) {
            return;
        }
        int runeId = _fusionPosRuneIdDic[pos];
        SysRune schFusionSysRune = this.getSysRune(runeId);
        schFusionSysRune.tmpUseNum--;
        _fusionPosRuneIdDic.Remove(pos);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_TMP_USE_NUM_CHANGE, null);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_FUSION_RUNE_CHANGE, null);
    }
    public int maxRuneGrade {
        get {
            return RuneModel.MAX_RUNE_GRADE;
        }
    }
    #region 符文融合
    //符文融合的镶嵌位置相关协议
    public void setMixnPos(SysRune sysRune, int pos) {
        // Places a rune in a mix slot. It refuses mixed runes, a type or grade different from the
        // other slot, and swapping in the same rune.
        if (sysRune.useableCount <= 0) {
            GameManager.instance.viewManager.showWarning("符文数量不足");
            return;
        }
        if (sysRune.cfgRune.isMixRune) {
            GameManager.instance.viewManager.showWarning("不能融合已融合过的符文");
            return;
        }
        int curSetedGrade = 0;
        int curSetedType = 0;
        // Skips the slot being set, so the rune already there does not block replacing it with a
        // rune of another type or grade.
        foreach (KeyValuePair<int, int> el in _mixPosRuneIdDic) {
            if (el.Key == pos) {
                continue;
            }
            curSetedGrade = this.getSysRune(el.Value).grade;
            curSetedType = this.getSysRune(el.Value).type;
            break;
        }
        if (curSetedType > 0 && sysRune.type != curSetedType) {
            GameManager.instance.viewManager.showWarning("融合需要相同类型的符文");
            return;
        }
        if (curSetedGrade > 0 && sysRune.grade != curSetedGrade) {
            GameManager.instance.viewManager.showWarning("融合需要相同品质的符文");
            return;
        }
        
        // Same reservation swap as setFusionPos: the old rune gives back one tmpUseNum before the
        // new rune takes one.
        if (_mixPosRuneIdDic.ContainsKey(pos)) {
            int runeId = _mixPosRuneIdDic[pos];
            if (runeId == sysRune.cfgRuneId) {
                GameManager.instance.viewManager.showWarning("同一种符文，不需要替换");
                return;
            }
            SysRune schFusionSysRune = this.getSysRune(runeId);
            schFusionSysRune.tmpUseNum--;
            _mixPosRuneIdDic.Remove(pos);

        }
        sysRune.tmpUseNum++;
        _mixPosRuneIdDic.Add(pos, sysRune.cfgRuneId);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_TMP_USE_NUM_CHANGE, null);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_MIX_RUNE_CHANGE, null);
    }
    /// <summary>
    /// Releases every rune in the mix slots by resetting tmpUseNum to 0; realMixRund calls it with
    /// false and fires the events itself.
    /// </summary>
    public void clearMixPos(bool triggeEvent = true) {
        foreach (KeyValuePair<int, int> el in _mixPosRuneIdDic) {
            SysRune sysRune = this.getSysRune(el.Value);
            if (sysRune != null) {
                sysRune.tmpUseNum = 0;
            }
        }
        _mixPosRuneIdDic.Clear();
        if (triggeEvent) {
            EventsMgr.instance.TriggerEvent(GameEvents.RUNE_TMP_USE_NUM_CHANGE, null);
            EventsMgr.instance.TriggerEvent(GameEvents.RUNE_MIX_RUNE_CHANGE, null);
        }
    }
    /// <summary>
    /// Frees one mix slot and gives back a single reservation.
    /// </summary>
    public void clearMixPosByPosition(int pos) {
        if (!_mixPosRuneIdDic.ContainsKey(pos)) {
            return;
        }
        int runeId = _mixPosRuneIdDic[pos];
        SysRune schFusionSysRune = this.getSysRune(runeId);
        schFusionSysRune.tmpUseNum--;
        _mixPosRuneIdDic.Remove(pos);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_TMP_USE_NUM_CHANGE, null);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_MIX_RUNE_CHANGE, null);
    }
    //自动设置文件
    public void autoSetMixPos(SysRune sysRune) {
        // Picks the lowest empty mix slot (1 or 2); 0 means both are taken.
        int setPos = 0;
        for (int pos = 1; pos <= MAX_MIX_POS; pos++) {
            if (_mixPosRuneIdDic.ContainsKey(pos)) {
                continue;
            }
            setPos = pos;
            break;
        }
        if (setPos == 0) {
            GameManager.instance.viewManager.showWarning("符文已满，不需要继续补齐");
            return;
        }
        this.setMixnPos(sysRune, setPos);
    }

    public CfgRune getMixRune(int pos) {
        if (_mixPosRuneIdDic.ContainsKey(pos)) {
            return this.getCfgRune(_mixPosRuneIdDic[pos]);
        }
        return null;
    }
    //融合符文
    public void mixRune(bool isGold) {
        // Both mix slots must be filled. The code then reads slots 1 and MAX_MIX_POS directly, so
        // the picks are expected at exactly those positions.
        if (_mixPosRuneIdDic.Count != MAX_MIX_POS) {
            GameManager.instance.viewManager.showWarning("材料不足，无法融合");
            return;
        }
        CfgRune firstCfgRune = this.getCfgRune(_mixPosRuneIdDic[1]);
        CfgRune secondCfgRune = this.getCfgRune(_mixPosRuneIdDic[RuneModel.MAX_MIX_POS]);
        // Cost depends only on the first rune's grade, looked up for both currencies; only the
        // chosen one is checked.
        int gold = GameManager.instance.cfgManager.getMixGold(firstCfgRune.grade);
        int money = GameManager.instance.cfgManager.getMixMoney(firstCfgRune.grade);
        if (isGold) {
            if (GameManager.instance.userModel.gold < gold) {
                GameManager.instance.viewManager.showWarning("金币不足");
                return;
            }
        } else {
            if (GameManager.instance.userModel.money < money) {
                GameManager.instance.viewManager.showWarning("钻石不足");
                return;
            }
        }
        // Checks again what setMixnPos enforces, because the slot contents are read fresh here
        // before anything is charged.
        if (firstCfgRune.isMixRune || secondCfgRune.isMixRune) {
            GameManager.instance.viewManager.showWarning("只能融合基础符文");
            return;
        }
        if (firstCfgRune.type != secondCfgRune.type) {
            GameManager.instance.viewManager.showWarning("只能融合相同类型的符文");
            return;
        }
        if (firstCfgRune.grade != secondCfgRune.grade) {
            GameManager.instance.viewManager.showWarning("只能融合相同等级的符文");
            return;
        }
        SysRune firstSysRune = this.getSysRune(firstCfgRune.id);
        SysRune secondRune = this.getSysRune(secondCfgRune.id);
        // Checks the real stock count, not useableCount. The reservations held by the mix slots
        // would otherwise make the ingredients look unavailable.
        if (firstSysRune.count <= 0 || secondRune.count <= 0) {
            GameManager.instance.viewManager.showWarning("符文数量不足");
            return;
        }
        if (isGold) {
            // The currency choice passes through the dialog as its object parameter; onSureMixRune
            // casts it back to bool.
            GameManager.instance.viewManager.showAlert("确定使用" + gold + "金币融合?", this.onSureMixRune, null, isGold);
        } else {
            GameManager.instance.viewManager.showAlert("确定使用" + money + "钻石融合?", this.onSureMixRune, null, isGold);
        }
    }
    private void onSureMixRune(object param) {
        bool isGold = (bool)param;
        this.realMixRund(isGold);
    }
    //合成符文的方法
    private void realMixRund(bool isGold) {
        // Reads the slots again on confirmation and charges the grade-based price in the chosen
        // currency.
        CfgRune firstCfgRune = this.getCfgRune(_mixPosRuneIdDic[1]);
        CfgRune secondCfgRune = this.getCfgRune(_mixPosRuneIdDic[RuneModel.MAX_MIX_POS]);
        int gold = GameManager.instance.cfgManager.getMixGold(firstCfgRune.grade);
        int money = GameManager.instance.cfgManager.getMixMoney(firstCfgRune.grade);
        if (isGold) {
            GameManager.instance.userModel.reduceGold(gold);
            GameManager.instance.viewManager.showGoodUseTip("金币 -" + gold);
        } else {
            GameManager.instance.userModel.useMoney(money, 100);
            GameManager.instance.viewManager.showGoodUseTip("钻石 -" + money);
        }

        // Clears the reservations before removing stock, so tmpUseNum is not left pointing at
        // copies that are about to be used up.
        this.clearMixPos(false);
        //删除
        this.addRune(firstCfgRune.id, -1, false);
        this.addRune(secondCfgRune.id, -1, false);
        // The product id is derived from the two ingredient ids with a third value of 0.
        // getCfgRune builds and caches a config for such an id the first time it is needed.
        int mixRuneId = CfgRune.createDynamicRuneId(firstCfgRune.id, secondCfgRune.id, 0);
        this.addRune(mixRuneId, 1);
        GameManager.instance.viewManager.showTips("恭喜融合获得 " + this.getCfgRune(mixRuneId).name);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_TMP_USE_NUM_CHANGE, null);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_MIX_RUNE_CHANGE, null);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_MIX_COMPLETE, mixRuneId);
    }


    #endregion
    //自动镶嵌
    public void autoPutonRune(SysRune sysRune) {
        // Finds the lowest slot of the rune's type that is both empty and unlocked, then wears the
        // rune there through putonRune.
        int type = sysRune.type;
        int curPos = 0;
        for (int pos = 1; pos <= RUNE_MAX_POS; pos++) {
            if (isRunePosHasRune(type, pos)) {
                continue;
            }
            if (!this.isRunePosUnlockByType(type, pos)) {
                continue;
            }
            curPos = pos;
            break;
        }
        if (curPos == 0) {
            GameManager.instance.viewManager.showWarning("没有空余位置");
            return;
        }
        this.putonRune(sysRune, curPos);
    }

    //镶嵌符文
    public void putonRune(SysRune sysRune, int pos) {
        // Checks the real count rather than useableCount, so copies reserved for fusion or mixing
        // can still be worn.
        if (sysRune == null || sysRune.count <= 0) {
            GameManager.instance.viewManager.showWarning("符文数量不足");
            return;
        }
        // A rune always goes into the slots of its own type; pos is 1..RUNE_MAX_POS.
        int key = getRunPosKey(sysRune.type, pos);
        if (_putonRuneDic.ContainsKey(key)) {
            int oldRuleId = _putonRuneDic[key];
            if (oldRuleId == sysRune.cfgRuneId) {
                GameManager.instance.viewManager.showWarning("相同的符文不需要替换");
                return;
            }
            // An occupied slot is swapped: the old rune goes back to stock first, which keeps the
            // Add in putonRuneToPos from hitting an existing key.
            _putonRuneDic.Remove(key);
            addRune(oldRuleId, 1, false);
        }
        this.putonRuneToPos(sysRune, pos);

        // Attribute totals and hero stats must be rebuilt after every change to worn runes; the
        // event carries the slot that changed.
        this.resetPutonRuneAdded();
        GameManager.instance.userModel.role.resetHeroAttri();
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_NUM_CHANGE, null);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_PUTON_CHANGE, pos);
    }

    //判断规定位置是否有符文镶嵌
    public bool isRunePosHasRune(int type, int pos) {
        // Slots are per type, so the same pos can be filled for each of the three types at once.
        int key = getRunPosKey(type, pos);
        return _putonRuneDic.ContainsKey(key);
    }

    //一键卸载
    public void putOffAll() {
        // Gives each worn rune back to stock without events, then clears all slots and sends a
        // single round of notifications.
        foreach (KeyValuePair<int, int> el in _putonRuneDic) {
            int id = el.Value;
            this.addRune(id, 1, false);
        }
        _putonRuneDic.Clear();

        this.resetPutonRuneAdded();
        GameManager.instance.userModel.role.resetHeroAttri();
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_NUM_CHANGE, null);
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_PUTON_CHANGE, 0);
    }

    //卸下符文
    public void putOffRune(int type, int pos) {
        // Removing a rune gives it back to stock; addRune with events on sends RUNE_NUM_CHANGE, so
        // only the wear-change event is sent here.
        int key = getRunPosKey(type, pos);
        if (!_putonRuneDic.ContainsKey(key)) {
            GameManager.instance.viewManager.showWarning("该位置没有符文，无法卸下");
            return;
        }
        int id = _putonRuneDic[key];
        _putonRuneDic.Remove(key);
        this.addRune(id, 1);
        this.resetPutonRuneAdded();
        GameManager.instance.userModel.role.resetHeroAttri();
        EventsMgr.instance.TriggerEvent(GameEvents.RUNE_PUTON_CHANGE, pos);
    }

    //添加符文
    public void addRune(int cfgRuneId, int count, bool triggerEvent = true) {
        // Adds count to a rune's stock, creating the entry at zero on first use. Negative counts
        // remove copies, and the result is not limited below.
        SysRune sysRune = this.getSysRune(cfgRuneId);
        if (sysRune == null) {
            sysRune = new SysRune();
            sysRune.cfgRuneId = cfgRuneId;
            sysRune.count = 0;
            _sysRuneDic.Add(sysRune.cfgRuneId, sysRune);
        }
        sysRune.count += count;
        if (triggerEvent) {
            EventsMgr.instance.TriggerEvent(GameEvents.RUNE_NUM_CHANGE, null);
        }
    }


    /// <summary>
    /// Records a worn rune without touching stock count or events; Dictionary.Add throws if the
    /// slot is already taken.
    /// </summary>
    private void setRuneByTypeAndPos(int type, int pos, int cfgRuneId) {
        int key = getRunPosKey(type, pos);
        _putonRuneDic.Add(key, cfgRuneId);
    }


    /// <summary>
    /// Clears and re-adds the attribute dictionary of every worn rune, so the totals always match
    /// _putonRuneDic, whatever path changed it.
    /// </summary>
    public void resetPutonRuneAdded() {
        _putOnRuneAttriDic.Clear();
        foreach (KeyValuePair<int, int> el in _putonRuneDic) {
            DataExchange.addTowIntKeyIntValueDic(getCfgRune(el.Value).attriDic, _putOnRuneAttriDic);
        }
    }
    //解锁符文位置
    public bool unlockRuneHoleByType(int type, int pos) {
        // Buys a slot with diamonds. It returns false if the slot is already bought or diamonds
        // are short, and true after charging.
        int key = RuneModel.getRunPosKey(type, pos);
        if (_moneyUnlockRunePosDic.ContainsKey(key)) {
            GameManager.instance.viewManager.showWarning("该符文槽已解锁");
            return false;
        }
        int money = getUnlockRunePosMoneyByType(type, pos);
        if (GameManager.instance.userModel.money < money) {
            GameManager.instance.viewManager.showWarning("钻石不足" + money);
            return false;
        }
        // The price was read before this Add, so the slot being bought is not counted in its own
        // price.
        _moneyUnlockRunePosDic.Add(key, pos);
        GameManager.instance.userModel.useMoney(money, 99);
        GameManager.instance.viewManager.showTips("解锁成功");
        return true;
    }

    //获取解锁的位置钻石
    public int getUnlockRunePosMoneyByType(int type, int pos) {
        // The price grows with the number of slots of this type already bought, counted over
        // positions 6..10.
        int num = 0;
        for (int i = MINI_MONEY_UNLOCK_POS; i <= RUNE_MAX_POS; i++) {
            int key = getRunPosKey(type, i);
            if (_moneyUnlockRunePosDic.ContainsKey(key)) {
                num++;
            }
        }
        // 60 diamonds for the first bought slot of a type, then 120, 180 and so on: with two
        // already bought the next costs (2 + 1) * 60 = 180.
        return (num + 1) * 60;
    }
    //通过位置获取解锁等级
    public int getUnLockLevel(int pos) {
        //2-5 是等级解锁 6-10是钻石解锁
        return (pos - 1) * 5;
    }

    /// <summary>
    /// Positions 2..5 open by player level, and positions from 6 up by diamond purchase; position 1
    /// fits neither and is always open.
    /// </summary>
    public bool isLockByLevel(int pos) {
        return (pos >= 2 && pos <= 5);
    }
    public bool isLockByMoney(int pos) {
        return (pos >= MINI_MONEY_UNLOCK_POS);
    }
    //检测位置是否解锁
    public bool isRunePosUnlockByType(int type, int pos) {
        // Slot 1 of every type is always open.
        if (pos == 1) {
            return true;
        }
        if (pos >= 2 && pos <= 5) {
            // checkedUserLv / 5 is integer division before the cast, so level 14 gives 2 and opens
            // positions 2 and 3; position 5 needs level 20. This matches getUnLockLevel, (pos - 1)
            // * 5.
            return Mathf.FloorToInt((float)(GameManager.instance.userModel.checkedUserLv / 5)) >= (pos - 1);
        }
        // Slots from 6 up, and any position outside 1..5, are open only once bought with diamonds.
        int key = getRunPosKey(type, pos);
        if (_moneyUnlockRunePosDic.ContainsKey(key)) {
            return true;
        }
        return false;
    }

    //计算类型的符文键值
    public static int getRunPosKey(int type, int pos) {
        // Combines type and position into one int, e.g. type 2 pos 3 gives 20003. Keys stay
        // distinct as long as pos stays below FACTOR_RUNE_POS.
        return type * FACTOR_RUNE_POS + pos;
    }
    static private int FACTOR_RUNE_POS = 10000;

    //通过类型和位置获取符文
    public CfgRune getRuneByTypeAndPos(int type, int pos) {
        // Returns the config of the rune worn at a type's slot, or null if the slot is empty.
        int key = getRunPosKey(type, pos);
        if (_putonRuneDic.ContainsKey(key)) {
            return this.getCfgRune(_putonRuneDic[key]);
        }
        return null;
    }
    /// <summary>
    /// Type 4 means all types. Either way only runes with usable copies are listed, sorted by grade
    /// from high to low and then by type.
    /// </summary>
    public List<SysRune> getRuneList(int type) {
        List<SysRune> list = null;
        if (type == 4) {
            list = DataExchange.dic2list<SysRune>(_sysRuneDic,
                                                    null,
                                                    this.onAllTypeRuneFilter);
        } else {
            list = DataExchange.dic2list<SysRune>(_sysRuneDic,
                                                    null,
                                                    this.onRuneFilter,
                                                    type);
        }
        list.Sort(this.SortSysRuneList);
        return list;
    }

    /// <summary>
    /// Descending grade, ties ordered by ascending type; unlike SortSysRuneByGrade it does not
    /// compare config ids.
    /// </summary>
    private int SortSysRuneList(SysRune AF1, SysRune AF2) {
        if (AF1.grade == AF2.grade) {
            return AF1.type.CompareTo(AF2.type);
        }
        return AF2.grade.CompareTo(AF1.grade);
    }

    private bool onAllTypeRuneFilter(SysRune item, object type) {
        return item.useableCount > 0;
    }
    /// <summary>
    /// The filter parameter is boxed as an object and must hold an int type, as getRuneList passes
    /// it.
    /// </summary>
    private bool onRuneFilter(SysRune item, object type) {
        return item.type == (int)type && item.useableCount > 0;
    }




    //通过符文id获取符文实例
    public SysRune getSysRune(int id) {
        // Returns null for ids never added, while ids added and later used up stay present with
        // count 0.
        if (_sysRuneDic.ContainsKey(id)) {
            return _sysRuneDic[id];
        }
        return null;
    }







    /// <summary>
    /// Grouping key functions for DataExchange.dic2listDic; the extra parameter is not used.
    /// </summary>
    private int dataKeyCreateSysRuneType(SysRune sysRune, object extraParams) {
        return sysRune.type;
    }
    private int dataKeyCreateSysRuneGrade(SysRune sysRune, object extraParams) {
        return sysRune.grade;
    }




    //创建符文
    public void createMixRune(int id1, int id2, int id3) {
        // Builds a combined id from three config ids and adds one copy of that rune to stock.
        int id = CfgRune.createDynamicRuneId(id1, id2, id3);
        this.addRune(id, 1);
    }
    /// <summary>
    /// Looks first in the config table. A mixed id not yet seen gets a config built from the id and
    /// cached, so later calls return the same object.
    /// </summary>
    public CfgRune getCfgRune(int id) {
        if (cfgRuneDic.ContainsKey(id)) {
            return cfgRuneDic[id];
        }
        if (CfgRune.isMixedRuneId(id)) {
            CfgRune rune = CfgRune.createDynamicCfgRune(id);
            // Writes to _cfgRuneDic directly; the cfgRuneDic read just above has already loaded
            // it.
            _cfgRuneDic.Add(id, rune);
            return rune;
        }
        return null;
    }
    /// <summary>
    /// Built once on first call from the configs loaded so far, with mixed runes left out. Returns
    /// null for a grade with no configs.
    /// </summary>
    public List<CfgRune> getCfgRuneListByGrade(int grade) {
        if (_cfgRuneGradeDic == null) {
            _cfgRuneGradeDic = DataExchange.dic2listDic<CfgRune>(cfgRuneDic,
                                                                _cfgRuneGradeDic,
                                                                this.dataKeyCreateRuneGrade,
                                                                null,
                                                                this.onMixRuneFilter);
        }
        if (_cfgRuneGradeDic.ContainsKey(grade)) {
            return _cfgRuneGradeDic[grade];
        }
        return null;
    }
    private int dataKeyCreateRuneGrade(CfgRune cfgRune, object extraParams) {
        return cfgRune.grade;
    }
    private bool onMixRuneFilter(CfgRune item, object extraParams) {
        return (!item.isMixRune);
    }
    /// <summary>
    /// Type grouping built once without a filter, so any mixed configs cached before the first call
    /// are included and any cached later are not. Returns null for unknown types.
    /// </summary>
    public List<CfgRune> getCfgRuneListByType(int type) {
        if (_cfgRuneTypeDic == null) {
            _cfgRuneTypeDic = DataExchange.dic2listDic<CfgRune>(cfgRuneDic,
                                                            _cfgRuneTypeDic,
                                                            this.dataKeyCreateRuneType);
        }
        if (_cfgRuneTypeDic.ContainsKey(type)) {
            return _cfgRuneTypeDic[type];
        }
        return null;
    }
    private int dataKeyCreateRuneType(CfgRune cfgRune, object extraParams) {
        return cfgRune.type;
    }
    /// <summary>
    /// Loads the CfgRune JSON table into _cfgRuneDic on first access; all config lookups and the
    /// grouping caches go through this.
    /// </summary>
    public Dictionary<int, CfgRune> cfgRuneDic {
        get {
            if (_cfgRuneDic == null) {
                _cfgRuneDic = new Dictionary<int, CfgRune>();
                JsonData jsonData = JsonMapper.ToObject(CfgManager.loadJson("CfgRune"));
                CfgManager.loadIntKeyDictionaryFromJsonArray<CfgRune>(jsonData, _cfgRuneDic);
            }
            return _cfgRuneDic;
        }
    }
}
