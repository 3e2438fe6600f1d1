/*
 * A selectable hero entry in the forging panel's hero list. initComponent binds the head image for
 * clicks and scroll passthrough, and setHero attaches the hero and the owning panel. A click then
 * makes that hero the panel's current hero.
 */
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UserModel;

internal class ItemHero : MonoBehaviour
{
    private Image ImageHead = null;
    private Image ImageSelected = null;

    private PanelForged panel;
    private SysHero hero = null;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void initComponent(ScrollRect scrollRect)
    {
        ImageHead = transform.Find("ImageHead").GetComponent<Image>();
        ImageSelected = transform.Find("ImageSelected").GetComponent<Image>();
        // Items start unselected; PanelForged.refreshHero sets the mark later by comparing heroes.
        setSelected(false);
        EventTriggerListener.Get(ImageHead.gameObject).onClick = OnItemClick;
        EventTriggerListener.Get(ImageHead.gameObject).scrollRect = scrollRect;
    }

    public void setHero(SysHero hero, PanelForged panel)
    {
        this.panel = panel;
        this.hero = hero;
    }

    public void setSelected(bool value)
    {
        ImageSelected.gameObject.SetActive(value);
    }

    void OnItemClick(GameObject go)
    {
        LogManager.instance.Log("ItemHero OnItemClick");
        // Assigning through the curHero setter makes PanelForged refresh its hero and part views.
        // setHero must have been called first so that panel and hero are set.
        panel.curHero = hero;
    }
}
