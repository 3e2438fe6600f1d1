/*
 * Opens the talent panel. initComponent builds the view, wires the close button and feeds the
 * scroll list with rows built from talentModel.cfgTalentList, three talents per row. TalentGroup
 * is the payload for one row.
 */
using System.Collections.Generic;
using Assets.Scripts.model.itemobjs;
using LitJson;

namespace com.xd.hun.ui.PanelTalent {

    public class PanelTalent : MyBaseView {
        public const string NAME = "PanelTalent";

        override public string getViewName() {
            return NAME;
        }

        private PanelTalentView _view;

        public override void initComponent() {
            if (null == _view) {
                _view = new PanelTalentView();
                _view.initComponent(transform, this);
            }

            _view.ButtonClose.onClick.AddListener(onButtonCloseClick);

            _view.ScrollViewListRune.setData(GetTalentGroupList());
        }

        /// <summary>
        /// One list is reused across calls: it is cleared and refilled, and the same instance is
        /// handed to the scroll list.
        /// </summary>
        List<TalentGroup> talentGroupList = new List<TalentGroup>();
        List<TalentGroup> GetTalentGroupList() {
            talentGroupList.Clear();
            List<CfgTalent> talentList = GameManager.instance.talentModel.cfgTalentList;
            int len = 0;
            if (null != talentList) {
                len = talentList.Count;
            }
            // Rounds up to whole rows. Seven talents give (7+2)/3 = 3 groups, holding [0,1,2],
            // [3,4,5] and [6], and the last group's second and third slots stay null. A null list
            // counts as 0 talents and yields no groups.
            int groupCount = (len + 2) / 3;
            TalentGroup group = null;
            for (int i = 0; i < groupCount; i++) {
                group = new TalentGroup();
                int index1 = i * 3;
                int index2 = i * 3 + 1;
                int index3 = i * 3 + 2;
                // index1 is always below len because i < groupCount, so a group's first slot is
                // never left unset.
                group.cfgTalent1 = talentList[index1];
                if (index2 < len) {
                    group.cfgTalent2 = talentList[index2];
                }
                if (index3 < len) {
                    group.cfgTalent3 = talentList[index3];
                }
                talentGroupList.Add(group);
            }

            return talentGroupList;
        }

        public void onButtonCloseClick() {
            closeView();
        }
    }

    /// <summary>
    /// Only carries the three talent slots of one row; its IMetaData members return fixed values
    /// and read nothing.
    /// </summary>
    class TalentGroup : IMetaData {
        public CfgTalent cfgTalent1;
        public CfgTalent cfgTalent2;
        public CfgTalent cfgTalent3;
        public void fromJson(JsonData data) {
        }

        public int getIntKey() {
            return 0;
        }

        public JsonData toJsonData() {
            return null;
        }
    }
}
