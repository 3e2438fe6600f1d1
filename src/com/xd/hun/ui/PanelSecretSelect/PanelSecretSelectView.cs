/*
 * Looks up the secret-choice panel's close, stone and rune buttons and its stone and rune level
 * images by child name. PanelSecretSelect then wires the three buttons.
 */
using UnityEngine;
using UnityEngine.Events;
using com.xd.uicore.List;
using UnityEngine.UI;
using Assets.Scripts.model.itemobjs;
using com.xd.uicore;
using LitJson;

namespace com.xd.hun.ui.PanelSecretSelect
{
    public class PanelSecretSelectView
    {
    
        public Button ButtonClose;
        public Image ImageStoneLevel;
        public Button ButtonStone;
        public Image ImageRuneLevel;
        public Button ButtonRune;
        
        /// <summary>
        /// Needs the exact child names; a missing one makes Find return null and GetComponent
        /// throw.
        /// </summary>
        public void initComponent(Transform transform,ViewBase view)
		{
			ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
			
			
			
			ImageStoneLevel = transform.Find("ImageStoneLevel").GetComponent<Image>();
			ButtonStone = transform.Find("ButtonStone").GetComponent<Button>();
			
			
			
			ImageRuneLevel = transform.Find("ImageRuneLevel").GetComponent<Image>();
			ButtonRune = transform.Find("ButtonRune").GetComponent<Button>();
			
			
		}
    }
}
