/*
 * Binds the put-on sub-panel: three fixed socket lists, one per colour, and six buttons, all found
 * by child name under the given transform. SubUIPuton reads the lists to build drag targets and
 * wires the buttons.
 */
using com.xd.hun.ui.PanelRuneBag;
namespace com.xd.hun.ui.PanelRuneBag{
    public class SubUIPutonView
    {

        public com.xd.uicore.List.FixedList<ItemRuneRed> FixedListRed;
        public com.xd.uicore.List.FixedList<ItemRuneBlue> FixedListBlue;
        public com.xd.uicore.List.FixedList<ItemRuneGreen> FixedListGreen;

        public UnityEngine.UI.Button ButtonAutoPutoff;
        public UnityEngine.UI.Button ButtonAutoPuton;
        public UnityEngine.UI.Button ButtonAllAttri;
        public UnityEngine.UI.Button ButtonUpgrade;
        public UnityEngine.UI.Button ButtonMix;
        public UnityEngine.UI.Button ButtonHelp;
        public void initComponent(UnityEngine.Transform transform, com.xd.uicore.ViewBase view)
        {
            // Each list is created, then built from its child container. The lists must exist
            // before SubUIPuton asks for drag targets, because it reads their itemList.
            FixedListRed = new com.xd.uicore.List.FixedList<ItemRuneRed>();
            FixedListRed.createList(transform.Find("FixedListRed"), view, "ItemRuneRed_",true);
            FixedListBlue = new com.xd.uicore.List.FixedList<ItemRuneBlue>();
            FixedListBlue.createList(transform.Find("FixedListBlue"), view, "ItemRuneBlue_", true);
            FixedListGreen = new com.xd.uicore.List.FixedList<ItemRuneGreen>();
            FixedListGreen.createList(transform.Find("FixedListGreen"), view, "ItemRuneGreen_", true);
            // A missing button child makes Find return null and the GetComponent call throw.
            ButtonAutoPutoff = transform.Find("ButtonAutoPutoff").GetComponent<UnityEngine.UI.Button>();
            ButtonAutoPuton = transform.Find("ButtonAutoPuton").GetComponent<UnityEngine.UI.Button>();
            ButtonAllAttri = transform.Find("ButtonAllAttri").GetComponent<UnityEngine.UI.Button>();
            ButtonUpgrade = transform.Find("ButtonUpgrade").GetComponent<UnityEngine.UI.Button>();
            ButtonHelp = transform.Find("ButtonHelp").GetComponent<UnityEngine.UI.Button>();
            ButtonMix = transform.Find("ButtonMix").GetComponent<UnityEngine.UI.Button>();
        }
    }
}
