/*
 * Caches the rune detail panel's widgets: the close, put-off, upgrade and mix buttons, the grade
 * background, rune and mix-icon images, and the name and two attribute texts. Each field is filled
 * by looking up a child by name and reading its Button, Image or Text component.
 */
using UnityEngine;
using UnityEngine.Events;
using com.xd.uicore.List;
using UnityEngine.UI;
using Assets.Scripts.model.itemobjs;
using com.xd.uicore;
using LitJson;

namespace com.xd.hun.ui.PanelRuneDetail
{
    public class PanelRuneDetailView
    {
    
        public Button ButtonClose;
        public Image ImageBgGrade;
        public Image ImageRune;
        public Text TextName;
        public Text TextAttri_1;
        public Text TextAttri_2;
        public Button ButtonPutoff;
        public Button ButtonUpgrade;
        public Button ButtonMix;
        public Image ImageMixIcon;
        
        /// <summary>
        /// Must run before any field is read. Transform.Find with a plain name searches direct
        /// children only, so a renamed or nested child makes Find return null and the following
        /// GetComponent call throws.
        /// </summary>
        public void initComponent(Transform transform,ViewBase view)
		{
			ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
			
			
			ImageBgGrade = transform.Find("ImageBgGrade").GetComponent<Image>();
			
		
			
			ImageRune = transform.Find("ImageRune").GetComponent<Image>();
			
		
			
			
			ImageMixIcon = transform.Find("ImageMixIcon").GetComponent<Image>();
			TextName = transform.Find("TextName").GetComponent<Text>();
		
			
			TextAttri_1 = transform.Find("TextAttri_1").GetComponent<Text>();
			
		
			
			TextAttri_2 = transform.Find("TextAttri_2").GetComponent<Text>();
			
		
			ButtonPutoff = transform.Find("ButtonPutoff").GetComponent<Button>();
			
			
			ButtonUpgrade = transform.Find("ButtonUpgrade").GetComponent<Button>();
			
			
			ButtonMix = transform.Find("ButtonMix").GetComponent<Button>();
			
			
		}
    }
}
