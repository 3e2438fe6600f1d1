/*
 * Binds the fusion sub-panel. It attaches and initialises the result display, then finds the gold
 * text, buttons and material list by child name. The material list must be built here before
 * SubUIUpgrade collects its items as drag targets.
 */
using com.xd.hun.ui.PanelRuneBag;
namespace com.xd.hun.ui.PanelRuneBag{
    public class SubUIUpgradeView
    {
        public SubUIFosionRune SubUIFosionRuneIns;
        public UnityEngine.UI.Text TextGold;
        public UnityEngine.UI.Button ButtonUpgrade;
        public UnityEngine.UI.Button ButtonCancel;
         
        public com.xd.uicore.List.FixedList<ItemRuneMaterial> FixedListMaterial;
        public UnityEngine.UI.Button ButtonAuto;

        public void initComponent(UnityEngine.Transform transform, com.xd.uicore.ViewBase view)
        {
            // AddComponent runs on every call, so a second initComponent on the same transform
            // adds a second result display.
            SubUIFosionRuneIns = transform.Find("SubUIFosionRune").gameObject.AddComponent<SubUIFosionRune>();
            SubUIFosionRuneIns.initSubUI(view);
            TextGold = transform.Find("TextGold").GetComponent<UnityEngine.UI.Text>();
            ButtonUpgrade = transform.Find("ButtonUpgrade").GetComponent<UnityEngine.UI.Button>();
            ButtonCancel = transform.Find("ButtonCancel").GetComponent<UnityEngine.UI.Button>();
            FixedListMaterial = new com.xd.uicore.List.FixedList<ItemRuneMaterial>();
            FixedListMaterial.createList(transform.Find("FixedListMaterial"), view, "ItemRuneMaterial_",true);
            ButtonAuto = transform.Find("ButtonAuto").GetComponent<UnityEngine.UI.Button>();
        }
    }
}
