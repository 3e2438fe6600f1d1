/*
 * Renders one row of the talent list. A TalentGroup holding up to three talents is spread over
 * three ItemTalent cells found as the children ItemTalent_1 to ItemTalent_3. The cells and the
 * view wrapper are created only on the first initComponent, guarded by _view, so a recycled row
 * keeps its cells. setData shows a cell only if its slot is filled and then passes that talent on
 * to it.
 */
using UnityEngine.UI;
using UnityEngine;
using com.xd.uicore;
using LitJson;
using Assets.Scripts.model.itemobjs;
using com.xd.uicore.List;

namespace com.xd.hun.ui.PanelTalent {
    public class ItemSkillTalent : BaseScrollItem {

        private ItemSkillTalentView _view;

        private ItemTalent itemTalent_1;
        private ItemTalent itemTalent_2;
        private ItemTalent itemTalent_3;

        public ItemSkillTalent() {

        }
        public override void initComponent(ScrollRect scrollRect,ViewBase view) {
            if (null == _view) {
                _view = new ItemSkillTalentView();
                _view.initComponent(transform, view);
                itemTalent_1 = transform.Find("ItemTalent_1").gameObject.AddComponent<ItemTalent>();
                itemTalent_1.initComponent2(scrollRect, view);
                itemTalent_2 = transform.Find("ItemTalent_2").gameObject.AddComponent<ItemTalent>();
                itemTalent_2.initComponent2(scrollRect, view);
                itemTalent_3 = transform.Find("ItemTalent_3").gameObject.AddComponent<ItemTalent>();
                itemTalent_3.initComponent2(scrollRect, view);
            }
        }

        private TalentGroup _talentGroup;

        public override void setData(object data) {
            _talentGroup = data as TalentGroup;
            // A null or wrong-typed payload returns early, leaving the cells and arrows as the
            // previous data left them.
            if (null == _talentGroup) {
                return;
            }
            // Visibility is set before the data, so a row with fewer than three talents hides its
            // unused cells. For example, the last group of seven talents shows only its first
            // cell.
            itemTalent_1.gameObject.SetActive(null != _talentGroup.cfgTalent1);
            itemTalent_2.gameObject.SetActive(null != _talentGroup.cfgTalent2);
            itemTalent_3.gameObject.SetActive(null != _talentGroup.cfgTalent3);

            if (null != _talentGroup.cfgTalent1) {
                itemTalent_1.setData(_talentGroup.cfgTalent1);
            }
            if (null != _talentGroup.cfgTalent2) {
                itemTalent_2.setData(_talentGroup.cfgTalent2);
            }
            if (null != _talentGroup.cfgTalent3) {
                itemTalent_3.setData(_talentGroup.cfgTalent3);
            }

            // The three arrows appear together, and only while the inherited position is below
            // dataLen.
            _view.ImageArrow.gameObject.SetActive(position < dataLen);
            _view.ImageArrowDown1.gameObject.SetActive(position < dataLen);
            _view.ImageArrowDown2.gameObject.SetActive(position < dataLen);
        }

    }
}
