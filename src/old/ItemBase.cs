/*
 * Base class for list items. FixedList calls initComponent once after adding the item, then
 * setPosition with its 1-based index, then setExtraData and setData on each refresh, passing null
 * when no data is left. Subclasses override the empty virtual methods.
 */
using UnityEngine;

namespace old
{
    public class ItemBase : MonoBehaviour
    {
        private int _position;
        public ItemBase()
        {

        }

        public virtual void initComponent()
        {

        }

        public virtual void setData(object data)
        {

        }

        public virtual void setExtraData(object data)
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
