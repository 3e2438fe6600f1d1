/*
 * Looks up the talent cell's seven widgets by child name: the talent icon, the lock and open
 * backgrounds, the full-level and upgrading markers, and the level badge with its text. ItemTalent
 * switches these on and off from the talent's state.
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
    public class ItemTalentView
    {
    
        public Image ImageTalent;
        public Image ImageBgLock;
        public Image ImageBgOpen;
        public Image ImageIconFull;
        public Image ImageBgLv;
        public Text TextLv;
        public Image ImageIconUpgrade;
        
        public void initComponent(Transform transform,ViewBase view)
		{
			
			ImageTalent = transform.Find("ImageTalent").GetComponent<Image>();
			
		
			
			ImageBgLock = transform.Find("ImageBgLock").GetComponent<Image>();
			
		
			
			ImageBgOpen = transform.Find("ImageBgOpen").GetComponent<Image>();
			
		
			
			ImageIconFull = transform.Find("ImageIconFull").GetComponent<Image>();
			
		
            // All seven children must exist under the cell, or GetComponent throws on the null
            // result of Find.
            ImageIconUpgrade = transform.Find("ImageIconUpgrade").GetComponent<Image>();
            
			ImageBgLv = transform.Find("ImageBgLv").GetComponent<Image>();
			TextLv = transform.Find("TextLv").GetComponent<Text>();
		
			
		}
    }
}
