/*
 * Holds the queue slot's name, talent and time texts and its open and speed-up buttons, looked up
 * by child name; ItemQueue toggles and fills them.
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
    public class ItemQueueView
    {
    
        public Text TextQueueName;
        public Text TextTalentName;
        public Text TextLeftTime;
        public Button ButtonOpen;
        public Button ButtonSpeedUp;
        
        /// <summary>
        /// Called once per slot from ItemQueue before any field is used.
        /// </summary>
        public void initComponent(Transform transform,ViewBase view)
		{
			
			TextQueueName = transform.Find("TextQueueName").GetComponent<Text>();
			
		
			
			TextTalentName = transform.Find("TextTalentName").GetComponent<Text>();
			
		
			
			TextLeftTime = transform.Find("TextLeftTime").GetComponent<Text>();
			
		
			ButtonOpen = transform.Find("ButtonOpen").GetComponent<Button>();
			
			
			ButtonSpeedUp = transform.Find("ButtonSpeedUp").GetComponent<Button>();
			
			
		}
    }
}
