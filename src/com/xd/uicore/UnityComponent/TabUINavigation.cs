using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
namespace com.xd.uicore.UnityComponent{
	public class TabUINavigation : MonoBehaviour {
		public List<Toggle> toggles;
		public List<Transform> subUIs;
		
		// Use this for initialization
		void Start () {

		}
		/// <summary>
		/// Walks the toggles list, which must be assigned in the Inspector; an unassigned list
		/// makes Count throw.
		/// </summary>
		private void init(){
			int nLen = toggles.Count;
			Toggle toggle = null;
			Transform transform = null;
			for(int i = 0; i < nLen;i++){
				toggle = toggles[i];
			}
		}
		
		
		
		// Update is called once per frame
		void Update () {
		}
	}
}
