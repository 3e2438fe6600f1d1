/*
 * Base class for items shown in a ScrollRect. initComponent receives the scroll view, setPosition
 * stores the item's index for the position getter, and setData receives the item's data. The
 * virtual methods are empty here, so subclasses supply the behavior.
 */
using UnityEngine;
using UnityEngine.UI;

namespace old
{
    public class ItemScrollViewBase : MonoBehaviour
    {
        private int _position;
        public ItemScrollViewBase()
        {
            
        }

        public virtual void initComponent(ScrollRect scrollRect)
        {
            
        }

        public int position
        {
            get
            {
                //获取对象在列表中的位置
                return _position;
            }
        }

        public void setPosition(int value)
        {
            _position = value;
        }

        public virtual void setData(object data)
        {
            
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
