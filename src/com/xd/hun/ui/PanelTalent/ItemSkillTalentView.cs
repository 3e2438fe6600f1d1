/*
 * Finds the row's three arrow images by child name so ItemSkillTalent can show or hide them
 * together based on the row's place in the list.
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
    public class ItemSkillTalentView
    {
    
        public Image ImageArrow;
        public Image ImageArrowDown1;
        public Image ImageArrowDown2;
        
        public void initComponent(Transform transform,ViewBase view)
		{
			
			ImageArrow = transform.Find("ImageArrow").GetComponent<Image>();
			
		
			
			ImageArrowDown1 = transform.Find("ImageArrowDown1").GetComponent<Image>();
			
		
			
			ImageArrowDown2 = transform.Find("ImageArrowDown2").GetComponent<Image>();
			
		
			
		}
    }
}
