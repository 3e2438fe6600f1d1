/*
 * Wires the talent panel's close button and builds the scroll list of ItemSkillTalent rows from
 * the names ScrollViewListRune and ItemSkillTalent. It also attaches the queue display as a
 * SubUIQueue component on the SubUIQueue child.
 */
using UnityEngine;
using UnityEngine.Events;
using com.xd.uicore.List;
using UnityEngine.UI;
using Assets.Scripts.model.itemobjs;
using com.xd.uicore;
using LitJson;

namespace com.xd.hun.ui.PanelTalent
{
    public class PanelTalentView
    {
    
        public Button ButtonClose;
        public ScrollViewList<ItemSkillTalent> ScrollViewListRune;
        public SubUIQueue SubUIQueueIns;
        public void initComponent(Transform transform,ViewBase view)
		{
			
			
			
			ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
			ScrollViewListRune = new ScrollViewList<ItemSkillTalent>();
			ScrollViewListRune.init(transform, view, "ScrollViewListRune", "ItemSkillTalent");
			
			
			SubUIQueueIns = transform.Find("SubUIQueue").gameObject.AddComponent<SubUIQueue>();
			SubUIQueueIns.initSubUI(view);
			
		}
    }
}
