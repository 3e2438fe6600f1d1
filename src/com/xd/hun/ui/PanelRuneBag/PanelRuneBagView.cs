/*
 * Holds the view binders for the rune bag panel and its parts. Each initComponent looks up named
 * children of the given transform and stores their UI components in public fields. The panel view
 * also attaches the put-on, upgrade and mix sub-panel behaviours to their children and calls
 * initSubUI on each. The mix view attaches the result-rune display and the two material slots.
 * Callers create a view object, call initComponent once with its root transform, then read the
 * fields.
 */
namespace com.xd.hun.ui.PanelRuneBag
{
    /// <summary>
    /// The blue, green and red socket items bind the same eight children, and only the field order
    /// differs. The material item binds five and has no money icon, lock icon or unlock text.
    /// </summary>
    public class ItemRuneBlueView
    {
        public UnityEngine.UI.Image ImageIconSelected;
        public UnityEngine.UI.Image ImageBgGrade;
        public UnityEngine.UI.Image ImageRune;
        public UnityEngine.UI.Image ImageIconMoney;
        public UnityEngine.UI.Image ImageIconLock;
        public UnityEngine.UI.Text TextUnlock;
        public UnityEngine.UI.Image ImageIconMix;
       
        public UnityEngine.UI.Image ImageBg;
        /// <summary>
        /// Transform.Find returns null for a missing child, so a renamed child in the prefab makes
        /// the matching line throw rather than leave the field null.
        /// </summary>
        public void initComponent(UnityEngine.Transform transform, com.xd.uicore.ViewBase view)
        {
            ImageIconSelected = transform.Find("ImageIconSelected").GetComponent<UnityEngine.UI.Image>();
            ImageBgGrade = transform.Find("ImageBgGrade").GetComponent<UnityEngine.UI.Image>();
            ImageRune = transform.Find("ImageRune").GetComponent<UnityEngine.UI.Image>();
            ImageIconMoney = transform.Find("ImageIconMoney").GetComponent<UnityEngine.UI.Image>();
            ImageIconLock = transform.Find("ImageIconLock").GetComponent<UnityEngine.UI.Image>();
            TextUnlock = transform.Find("TextUnlock").GetComponent<UnityEngine.UI.Text>();
            ImageBg = transform.Find("ImageBg").GetComponent<UnityEngine.UI.Image>();
            ImageIconMix = transform.Find("ImageIconMix").GetComponent<UnityEngine.UI.Image>();
        }
    }
}
namespace com.xd.hun.ui.PanelRuneBag{
    public class ItemRuneGreenView
    {
        public UnityEngine.UI.Image ImageIconSelected;
        public UnityEngine.UI.Image ImageBgGrade;
        public UnityEngine.UI.Image ImageRune;
        public UnityEngine.UI.Image ImageIconMoney;
        public UnityEngine.UI.Image ImageIconLock;
        public UnityEngine.UI.Text TextUnlock;
        public UnityEngine.UI.Image ImageBg;
        public UnityEngine.UI.Image ImageIconMix;
        public void initComponent(UnityEngine.Transform transform, com.xd.uicore.ViewBase view)
        {
            ImageIconSelected = transform.Find("ImageIconSelected").GetComponent<UnityEngine.UI.Image>();
            ImageBgGrade = transform.Find("ImageBgGrade").GetComponent<UnityEngine.UI.Image>();
            ImageRune = transform.Find("ImageRune").GetComponent<UnityEngine.UI.Image>();
            ImageIconMoney = transform.Find("ImageIconMoney").GetComponent<UnityEngine.UI.Image>();
            ImageIconLock = transform.Find("ImageIconLock").GetComponent<UnityEngine.UI.Image>();
            TextUnlock = transform.Find("TextUnlock").GetComponent<UnityEngine.UI.Text>();
            ImageBg = transform.Find("ImageBg").GetComponent<UnityEngine.UI.Image>();
            ImageIconMix = transform.Find("ImageIconMix").GetComponent<UnityEngine.UI.Image>();
        }
    }
}
namespace com.xd.hun.ui.PanelRuneBag{
    /// <summary>
    /// Only selection mark, grade frame, icon, background and mix marker are looked up, so a
    /// material item's prefab needs just these five children.
    /// </summary>
    public class ItemRuneMaterialView
    {
        public UnityEngine.UI.Image ImageIconSelected;
        public UnityEngine.UI.Image ImageBgGrade;
        public UnityEngine.UI.Image ImageRune;
        public UnityEngine.UI.Image ImageBg;
        public UnityEngine.UI.Image ImageIconMix;
        public void initComponent(UnityEngine.Transform transform, com.xd.uicore.ViewBase view)
        {
            ImageIconSelected = transform.Find("ImageIconSelected").GetComponent<UnityEngine.UI.Image>();
            ImageBgGrade = transform.Find("ImageBgGrade").GetComponent<UnityEngine.UI.Image>();
            ImageRune = transform.Find("ImageRune").GetComponent<UnityEngine.UI.Image>();
            ImageBg = transform.Find("ImageBg").GetComponent<UnityEngine.UI.Image>();
            ImageIconMix = transform.Find("ImageIconMix").GetComponent<UnityEngine.UI.Image>();
        }
    }
}
namespace com.xd.hun.ui.PanelRuneBag{
    public class ItemRuneRedView
    {
        public UnityEngine.UI.Image ImageIconSelected;
        public UnityEngine.UI.Image ImageBgGrade;
        public UnityEngine.UI.Image ImageRune;
        public UnityEngine.UI.Image ImageIconMoney;
        public UnityEngine.UI.Image ImageIconLock;
        public UnityEngine.UI.Text TextUnlock;

        public UnityEngine.UI.Image ImageBg;
        public UnityEngine.UI.Image ImageIconMix;

        public void initComponent(UnityEngine.Transform transform, com.xd.uicore.ViewBase view)
        {
            ImageIconSelected = transform.Find("ImageIconSelected").GetComponent<UnityEngine.UI.Image>();
            ImageBgGrade = transform.Find("ImageBgGrade").GetComponent<UnityEngine.UI.Image>();
            ImageRune = transform.Find("ImageRune").GetComponent<UnityEngine.UI.Image>();
            ImageIconMoney = transform.Find("ImageIconMoney").GetComponent<UnityEngine.UI.Image>();
            ImageIconLock = transform.Find("ImageIconLock").GetComponent<UnityEngine.UI.Image>();
            TextUnlock = transform.Find("TextUnlock").GetComponent<UnityEngine.UI.Text>();
            ImageBg = transform.Find("ImageBg").GetComponent<UnityEngine.UI.Image>();
            ImageIconMix = transform.Find("ImageIconMix").GetComponent<UnityEngine.UI.Image>();
        }
    }
}

namespace com.xd.hun.ui.PanelRuneBag{
    /// <summary>
    /// Root view of the rune bag panel, owning the rune scroll list, the put-on, upgrade and mix
    /// sub-panels, and four type toggles.
    /// </summary>
    public class PanelRuneBagView
    {
        public UnityEngine.UI.Button ButtonClose;
        public com.xd.uicore.List.ScrollViewList<ItemListRune> ScrollViewListRune;
        public SubUIPuton SubUIPutonIns;
        public SubUIUpgrade SubUIUpgradeIns;
        public SubUIMix SubUIMixIns;

        public UnityEngine.UI.Toggle ToggleType_4;
        public UnityEngine.UI.Toggle ToggleType_1;
        public UnityEngine.UI.Toggle ToggleType_2;
        public UnityEngine.UI.Toggle ToggleType_3;

        public void initComponent(UnityEngine.Transform transform, com.xd.uicore.ViewBase view)
        {
            ButtonClose = transform.Find("ButtonClose").GetComponent<UnityEngine.UI.Button>();
            // The scroll list is created here, then given the transform, the owning view and two
            // child names, which it resolves itself.
            ScrollViewListRune = new com.xd.uicore.List.ScrollViewList<ItemListRune>();
            ScrollViewListRune.init(transform, view, "ScrollViewListRune", "ItemListRune");
            // AddComponent attaches a new behaviour each time this runs, so running initComponent
            // twice on one transform leaves two sub-panels on each child.
            SubUIPutonIns = transform.Find("SubUIPuton").gameObject.AddComponent<SubUIPuton>();
            SubUIPutonIns.initSubUI(view);
            SubUIUpgradeIns = transform.Find("SubUIUpgrade").gameObject.AddComponent<SubUIUpgrade>();
            SubUIUpgradeIns.initSubUI(view);
            SubUIMixIns=  transform.Find("SubUIMix").gameObject.AddComponent<SubUIMix>();
            SubUIMixIns.initSubUI(view);
            // The toggles are looked up after the sub-panels, so a missing sub-panel child throws
            // before any toggle field is set.
            ToggleType_4 = transform.Find("ToggleType_4").GetComponent<UnityEngine.UI.Toggle>();
            ToggleType_1 = transform.Find("ToggleType_1").GetComponent<UnityEngine.UI.Toggle>();
            ToggleType_2 = transform.Find("ToggleType_2").GetComponent<UnityEngine.UI.Toggle>();
            ToggleType_3 = transform.Find("ToggleType_3").GetComponent<UnityEngine.UI.Toggle>();
        }
    }
}
namespace com.xd.hun.ui.PanelRuneBag{
    /// <summary>
    /// Binds the single result-rune display, grade frame, icon and mix marker, which
    /// SubUIFosionRune shows, hides and fills.
    /// </summary>
    public class SubUIFosionRuneView
    {
        public UnityEngine.UI.Image ImageBgGrade;
        public UnityEngine.UI.Image ImageRune;
        public UnityEngine.UI.Image ImageIconMix;
        public void initComponent(UnityEngine.Transform transform, com.xd.uicore.ViewBase view)
        {
            ImageBgGrade = transform.Find("ImageBgGrade").GetComponent<UnityEngine.UI.Image>();
            ImageRune = transform.Find("ImageRune").GetComponent<UnityEngine.UI.Image>();
            ImageIconMix = transform.Find("ImageIconMix").GetComponent<UnityEngine.UI.Image>();
        }
    }
}

/// <summary>
/// Binds the mix sub-panel: the result display, the three buttons, the two material slots, the two
/// price toggles and those toggles' labels.
/// </summary>
public class SubUIMixView
{
    public com.xd.hun.ui.PanelRuneBag.SubUIFosionRune SubUIMixRuneIns;
    public UnityEngine.UI.Text TextMoney;
    public UnityEngine.UI.Text TextGold;
    public UnityEngine.UI.Button ButtonCancel;
    public UnityEngine.UI.Button ButtonMixGold;
    public UnityEngine.UI.Button ButtonMixMoney;

    public ItemRuneMixMaterial ItemRuneMaterial_1;
    public ItemRuneMixMaterial ItemRuneMaterial_2;

    public UnityEngine.UI.Toggle ToggleGold;
    public UnityEngine.UI.Toggle ToggleMoney;


    public UnityEngine.UI.Text mixGoldText;
    public UnityEngine.UI.Text mixMoneyText;

    public void initComponent(UnityEngine.Transform transform, com.xd.uicore.ViewBase view)
    {
        // The result display is attached as a SubUIFosionRune, so mix results go through the same
        // setRune path as fusion results.
        SubUIMixRuneIns = transform.Find("SubUIMixRune").gameObject.AddComponent<com.xd.hun.ui.PanelRuneBag.SubUIFosionRune>();
        SubUIMixRuneIns.initSubUI(view);
        TextMoney = transform.Find("TextMoney").GetComponent<UnityEngine.UI.Text>();
        TextGold = transform.Find("TextGold").GetComponent<UnityEngine.UI.Text>();
        ButtonCancel = transform.Find("ButtonCancel").GetComponent<UnityEngine.UI.Button>();
        ButtonMixGold = transform.Find("ButtonMixGold").GetComponent<UnityEngine.UI.Button>();
        ButtonMixMoney = transform.Find("ButtonMixMoney").GetComponent<UnityEngine.UI.Button>();
        // Each material slot is attached as a behaviour, initialised, then given its position: 1
        // for ItemRuneMaterial_1 and 2 for ItemRuneMaterial_2.
        ItemRuneMaterial_1 = transform.Find("ItemRuneMaterial_1").gameObject.AddComponent<ItemRuneMixMaterial>();
        ItemRuneMaterial_1.initComponent(view);
        ItemRuneMaterial_1.setPosition(1);
        ItemRuneMaterial_2 = transform.Find("ItemRuneMaterial_2").gameObject.AddComponent<ItemRuneMixMaterial>();
        ItemRuneMaterial_2.initComponent(view);
        ItemRuneMaterial_2.setPosition(2);

        ToggleGold = transform.Find("ToggleGold").GetComponent<UnityEngine.UI.Toggle>();
        ToggleMoney=transform.Find("ToggleMoney").GetComponent<UnityEngine.UI.Toggle>();

        // Find accepts a path, so these take the Label child inside each toggle;
        // SubUIMix.refreshPrices writes the prices here, not into TextGold or TextMoney.
        mixGoldText=transform.Find("ToggleGold/Label").GetComponent<UnityEngine.UI.Text>();
        mixMoneyText=transform.Find("ToggleMoney/Label").GetComponent<UnityEngine.UI.Text>();
    }
}
